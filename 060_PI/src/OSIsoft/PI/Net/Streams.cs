using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using OSIsoft.PI.Net.Interop;
using OSIsoft.PI.Net.Base;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection.Emit;
using OSIsoft.PI.Net.Diagnostics;

namespace OSIsoft.PI.Net
{
    /// <summary>
    /// To retrieve events from the PI server, we have defined a variety of behaviors like retrieving events in specific boundary, 
    /// retrieving events from a initial point through the number of events or retrieving a given set of events given timestamps.
    /// These classes represent such behaviors.
    /// </summary>
    #region Data Access Helpers
    /// <summary>
    /// Helper class to read events from the server.
    /// </summary>
    internal partial class RawEventProvider : EventProvider
    {
        /// <summary> 
        /// Retrieves Summary information asynchronously.
        /// </summary>
        /// <param name="behavior"></param>
        /// <returns></returns>
        public Task<NameTable> GetSummaryAsync(SummaryBehavior behavior)
        {
            PIStatus status = new PIStatus();

            // status is passed as the async state, so the task's AsyncState is that PIStatus.
            return Task<NameTable>.Factory.FromAsync<SummaryBehavior>(BeginGetSummary, EndGetSummary, behavior, status);
        }

        private unsafe PIstatus* InvokeSummaryService(PIstatus* result, OperationHandleT1<ResultBuffer> handle, SummaryBehavior behavior)
        {
            // A summary needs at least one start and one end time, so fewer than two is rejected
            // before any native buffers are allocated.
            if (behavior.Times.Count < 2)
            {
                throw new ArgumentException("List of times should contain at least 2 elements");
            }

            IntervalBuffer durations;
            TimeBuffer times;
            bool reverseOrder;
            Int32 pst,
                   calculation, 
                   streamId;

            streamId = this._streamId;
            times = behavior.GetTimes();
            durations = SummaryBehavior.GetNativeIntervals(behavior.Intervals);
            // The variable names are swapped: pst holds Calculation and calculation holds Type.
            // The call passes calculation before pst, so keep that order when editing.
            pst = (Int32)behavior.Calculation;
            calculation = (Int32)behavior.Type;
            reverseOrder = behavior.ReverseOrder;

            try
            {
                ServiceOperation.GetArchiveSummaries(result, handle, (uint)streamId,
                                                    times.GetReference(),
                                                    durations.GetReference(),
                                                    reverseOrder,
                                                    calculation,
                                                    pst,
                                                    handle.Value1.GetReference());
            }
            finally
            {
                // KeepAlive keeps the managed buffers reachable until the native call that uses
                // their references has returned.
                GC.KeepAlive(times);
                GC.KeepAlive(durations);

                // The buffers are disposed even when the call throws, so native memory does not
                // leak.
                if (times != null)
                {
                    times.Dispose();
                }

                if (durations != null)
                {
                    durations.Dispose();
                }
            }

            return result;
        }

        private Int32 _streamId;

    }

    /// <summary>
    /// Helper class to get interpolated or plot or summary values through a remote procedure call. This class is parameterized
    /// with a string expression that generates the results.
    /// </summary>
    internal partial class ExpressionEventProvider : EventProvider
    {
        /// <summary>
        /// Computes a summary by considering the data stream identified by this object as the basis for the summary computation.
        /// </summary>
        /// <param name="behavior"></param>
        /// <returns></returns>
        public NameTable GetSummary(SampleSummaryBehavior behavior)
        {
            OperationHandleT1<ResultBuffer> handle;
            ResultBuffer events;

            //Enqueue results for retrieval
            events = new ResultBuffer();
            handle = new OperationHandleT1<ResultBuffer>(this.Channel);
            handle.Value1 = events;

            try
            {
                this.InvokeSummaryService(handle, behavior);
                // The result is wrapped before the finally block disposes the handle; the buffer
                // itself stays referenced by the NameTable.
                return new NameTable(handle.Value1);
            }
            finally
            {
                GC.KeepAlive(events);
                if (handle != null)
                {
                    handle.Dispose();
                }
            }
        }

        /// <summary>
        /// Computes a summary by considering the data stream identified by this object as the basis for the summary computation.
        /// </summary>
        /// <param name="behavior"></param>
        /// <returns></returns>
        public Task<NameTable> GetSummaryAsync(SampleSummaryBehavior behavior)
        {
            PIStatus status = new PIStatus();

            return Task<NameTable>.Factory.FromAsync<SampleSummaryBehavior>(BeginGetSummary, EndGetSummary, behavior, status);
        }
        private IAsyncResult BeginGetSummary(SampleSummaryBehavior behavior, AsyncCallback callback, Object asyncState)
        {
            OperationHandleT1<ResultBuffer> handle;
            ResultBuffer events;

            //Enqueue results for retrieval
            events = new ResultBuffer();
            handle = new OperationHandleT1<ResultBuffer>(this.Channel, asyncState);
            handle.Callback += callback;
            handle.Value1 = events;

            try
            {
                this.InvokeSummaryService(handle, behavior);
            }
            catch (ArgumentException)
            {
                // The handle is completed and disposed before rethrowing, so the caller never
                // receives a handle for a call that was never started.
                handle.Complete();

                if (handle != null)
                {
                    handle.Dispose();
                }

                throw;
            }

            // The handle itself is the IAsyncResult that FromAsync waits on.
            return handle;
        }

        protected override ICollection<Event> GotEvents(ReadEvents results)
        {
            // Results are returned unchanged, with no per-event conversion.
            return results;
        }

        public ExpressionEventProvider(ClientChannel channel, String expression)
            : base(channel)
        {
            this._expression = expression;
        }

        private String _expression;

    }

    #endregion
}
