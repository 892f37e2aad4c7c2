using System;
using System.Threading;
using System.Windows.Forms;

namespace OSIsoft.AF.UI
{
	/// <summary>
	/// General code to create STA threads.
	/// </summary>
	internal class GeneralSTAThread : IDisposable
    {
        protected AutoResetEvent mAutoResetEvent;
        
        /// <summary>
        /// Create a thread based upon a reference to a "running control"
        /// </summary>
        /// <param name="owner">The "query control" that owns this thread</param>
        /// <param name="workerDelegate">An instance to call the run delegate</param>
        /// <param name="progressSoFarDelegate">An instance to call for Progress so far delegate</param>
        /// <param name="workCompletedDelegate">An instance to call for Work Completed delegate</param>
        /// <param name="initialInput">An instance of the starting value</param>
        public GeneralSTAThread(Control owner, Worker workerDelegate, ProgressSoFar progressSoFarDelegate, WorkCompleted workCompletedDelegate, object initialInput)
        {
            Owner = owner;
            WorkerDelegate = workerDelegate;
            ProgressSoFarDelegate = progressSoFarDelegate;
            WorkCompletedDelegate = workCompletedDelegate;
            InitialInput = initialInput;

        }
        
        /// <summary>
        /// Does the Main worker "thread" code need to exit
        /// </summary>
        private volatile bool mExitThread;
        public bool ExitThread 
        {
            get
            {
                return mExitThread;
            }
			private set
            {
                mExitThread = value;
            }
        }
     
        /// <summary>
        /// The exception(if any) thrown in the worker thread
        /// </summary>
        private Exception mThreadException;
        public Exception ThreadException 
        {
            get
            {
                return mThreadException;
            }
            // The setter is only called from the worker thread, inside TheThreadProcedure.
            private set
            {
                lock (this)
                {
                    mThreadException = value;
                }
            }
        }

        public void Dispose()
        {
            try
            {
                if (null != mSTAThread)
                {
                    // ExecutingThread is checked as well as IsAlive, so the exit request is also
                    // sent while a pass is marked as running.
                    if (mSTAThread.IsAlive || ExecutingThread)
                    {
                        // By now I think the worker itself has exited
                        try
                        {
                            //  Flag to the thread that it should leave the top level worker and exit asap
                            mExitThread = true;

                            // Kick off the thread so it recognizes we're outa here now
                            if (null != mAutoResetEvent)
                            {
                                mAutoResetEvent.Set();
                            }

                            // Now give the thread a chance to clean up on its own
                            Thread.Sleep(100);

                            if (null != mAutoResetEvent)
                            {
                                mAutoResetEvent.Close();
                                // Clearing the field makes the waiting loop's null check stop it,
                                // and lets a later StartThread create a new event.
                                mAutoResetEvent = null;
                            }
                        }
                        catch (Exception)
                        {
                        }
                    }
                    mThreadException = null;
                    // Dropping the thread reference means a later StartThread creates a new thread
                    // rather than signalling this one.
                    mSTAThread = null;
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Ask the thread to exit
        /// </summary>
        /// <remarks>
        /// Let's hope all run worker "threads" return the thread
        /// in a timely manner.  We "sleep/wait" here for only 5
        /// seconds...
        /// </remarks>
        public void KillThread()
        {
            // Ask them nicely to go now
            ExitThread = true;
            
            // Kick off the thread so it recognizes we're outa here now
            if (null != mAutoResetEvent)
            {
                mAutoResetEvent.Set();
            }

            // Now give the thread a chance to clean up on its own
            if (ExecutingThread)
            {
                // The caller waits at most about five seconds, polling once a second, and returns
                // even if the worker is still running; the worker has to check ExitThread on its
                // own to stop sooner.
                for (int i = 0; i < 5; ++i)
                {
                    Thread.Sleep(1000);
                    if (!ExecutingThread)
                        break;
                }
            }

        }

        /// <summary>
        /// On restarting the thread process - this will be the initial value that we typically start from
        /// </summary>
        private object mInitialInput;
        public object InitialInput
        {
            get
            {
                return mInitialInput;
            }
            set
            {
                mInitialInput = value;
            }
        }

        /// <summary>
        /// All users of this thread have a Control parent...save that here as well
        /// so we don't have to constantly pass around a specific Control type as
        /// an input to each delegate...
        /// </summary>
        private Control mOwner;
        public Control Owner
        {
            get
            {
                return mOwner;
            }
            set
            {
                mOwner = value;
            }
        }
   
        /// <summary>
        /// Our worker thread - this is the thread itself
        /// </summary>
        private Thread mSTAThread;

        /// <summary>
        /// Delegate for instance called by the thread to work...
        /// </summary>
        public delegate void Worker(WorkerArguments args);
        private Worker mWorkerDelegate;
        public Worker WorkerDelegate
        {
            get
            {
                return mWorkerDelegate;
            }
            set
            {
                mWorkerDelegate = value;
            }
        }

        /// <summary>
        /// Delegate to report the progress of a thread so far
        /// </summary>
        public delegate void ProgressSoFar(WorkerArguments args);
        private ProgressSoFar mProgressSoFarDelegate;
        public ProgressSoFar ProgressSoFarDelegate
        {
            get
            {
                return mProgressSoFarDelegate;
            }
            set
            {
                mProgressSoFarDelegate = value;
            }
        }

        /// <summary>
        /// Delegate to call when the thread "completes" its work...
        /// </summary>
        public delegate void WorkCompleted(WorkerArguments args);
        private WorkCompleted mWorkCompletedDelegate;
        public WorkCompleted WorkCompletedDelegate
        {
            get
            {
                return mWorkCompletedDelegate;
            }
            set
            {
                mWorkCompletedDelegate = value;
            }
        }


        /// <summary>
        /// Signal that indicates to us the thread is executing - effectively
        /// this will be true the entire time the thread is running.  We'll
        /// use it to avoid re-running the thread when it is already running...
        /// </summary>
        private volatile bool mExecutingThread;
        public bool ExecutingThread
        {
            get
            {
                return mExecutingThread;
            }
            private set
            {
                mExecutingThread = value;
            }
        }
        public void StartThread()
        {
            // Returning while a pass is running prevents overlapping runs; a request made at this
            // point is dropped, not queued.
            if (ExecutingThread)
            {
                return;
            }

            // A null owner is allowed, but an owner whose window handle does not exist yet stops
            // the start.
            if (null != Owner && !Owner.IsHandleCreated)
            {
                return;
            }

            try
            {                
                // Without a worker delegate no thread is made and no pass is signalled, though the
                // event is still created.
                bool go = (null != WorkerDelegate);

                // If no startup yet, create a synchronization object
                if (null == mAutoResetEvent)
                {
                    mAutoResetEvent = new AutoResetEvent(false);
                }

                // If no thread yet, create it...
                if ((null == mSTAThread) &
                    go)
                {
                    mSTAThread = new Thread(TheThreadProcedure);
                    mSTAThread.Name = "STAWorkerThread";
                    // The worker gets the caller's UI culture, so text it produces uses the same
                    // language as the screen.
                    mSTAThread.CurrentUICulture = Thread.CurrentThread.CurrentUICulture;
                    // A background thread does not keep the process alive when the application
                    // exits.
                    mSTAThread.IsBackground = true;
                    // The apartment state has to be set before Start; it cannot be changed once
                    // the thread runs.
                    mSTAThread.SetApartmentState(ApartmentState.STA);
                    mSTAThread.Start();
                }

                // Fire up the threadprocedure...
                if (go &&
                    null != mAutoResetEvent &&
                    null != mSTAThread)
                {
                    // On the first call this releases the wait the new thread is about to enter;
                    // the event stays signalled until the thread reaches the wait, so the signal
                    // is not lost.
                    mAutoResetEvent.Set();
                }
            }
            catch (Exception)
            {
            }
        }

        private bool WaitForSignal()
        {
            AutoResetEvent signal = mAutoResetEvent;
            if (null == signal)
                return false;
            try
            {
                return signal.WaitOne();
            }
            catch (ObjectDisposedException)
            {
                return false;
            }
        }

        /// <summary>
        /// Container for all delegates/threads
        /// </summary>
        /// <remarks>
        /// The main worker delegate does all the work - should exit when either
        /// it completes its work or a signal is sent from the main control to
        /// exit the worker process...
        /// </remarks>
        private void TheThreadProcedure()
        {
            // We must have a delegate...
            if (null != WorkerDelegate)
            {                
                // Block on synchronization event...
                while (WaitForSignal())
                {
                    // This is the time to look for "exit thread" requests...
                    if (ExitThread)
                        break;

                    // We're up and running - give the main thread the possibility to exit...
                    WorkerArguments args = new WorkerArguments(this);
                    try
                    {
                        // We're executing
                        ExecutingThread = true;

                        // Run the main delegate code inside an error handler
                        try
                        {
                            // The exit flag is checked again before every delegate call because it
                            // can be raised from another thread while the thread waits or works.
                            if (ExitThread)
                                break;

                            // The value is read at the start of each pass, so a new InitialInput
                            // set between runs is picked up by the next StartThread.
                            args.InitialInput = InitialInput;
                            WorkerDelegate(args);
                            
                            if (ExitThread)
                                break;

                            // Okay - if Progress-so-far supplied, run it...even if the worker
                            // completed - sometimes the worker never can get one more update through
                            if (null != ProgressSoFarDelegate && !args.ProgressHandledByWorker)
                            {
                                try
                                {
                                    if (ExitThread)
                                        break;

                                    // A failure here is recorded but does not end the loop, unlike
                                    // a failure in the worker itself.
                                    ProgressSoFarDelegate(args);
                                }
                                catch (Exception uiException)
                                {
                                    // Very often the "owner" control goes away while this thread is executing - so we
                                    // may not be 100% correct about tearing this thread down, so we'll just let it go this time...
                                    ThreadException = uiException;
                                }
                            }
                        }
                        catch (Exception ex)
                        {
                            // Only the latest exception is kept; a later failure replaces an
                            // earlier one. A worker failure ends the thread, so no further
                            // StartThread call runs work on it.
                            ThreadException = ex;
                            // Exit this loop on ANY exception...
                            break;
                        }

                        // If the worker is completed - notify the main thread if necessary...
                        if (args.WorkerCompleted &&
                            null != WorkCompletedDelegate &&
                            !args.WorkCompletedHandledByWorker)
                        {
                            try
                            {
                                if (ExitThread)
                                    break;

                                WorkCompletedDelegate(args);
                            }
                            catch (Exception completeException)
                            {
                                // Very often the "owner" control goes away while this thread is executing - so we
                                // may not be 100% correct about tearing this thread down, so we'll just let it go this time...
                                ThreadException = completeException;
                            }
                        }

                    }
                    finally
                    {
                        // We're done executing...
                        ExecutingThread = false;
                    }
                }
            }

        }
    
		/// <summary>
		/// Arguments handled by the worker delegates
		/// </summary>
		public class WorkerArguments : EventArgs
        {
            /// <summary>
            /// Initial input value
            /// </summary>
            private object mInitialInput;
            public object InitialInput
            {
                get
                {
                    return mInitialInput;
                }
                set
                {
                    mInitialInput = value;
                }
            }

            /// <summary>
            ///  Work result - initially null 
            /// </summary>
            private object mWorkOutput;
            public object WorkOutput
            {
                get
                {
                    return mWorkOutput;
                }
                set
                {
                    mWorkOutput = value;
                }
            }

            /// <summary>
            ///  Indicate to client we're completed - initally false 
            /// </summary>
            private bool mWorkerCompleted;
            public bool WorkerCompleted
            {
                get
                {
                    return mWorkerCompleted;
                }
                set
                {
                    mWorkerCompleted = value;
                }
            }

            /// <summary>
            ///  Object you can use to track state between successive calls to the worker thread 
            /// </summary>
            private object mState;
            public object State
            {
                get
                {
                    return mState;
                }
                set
                {
                    mState = value;
                }
            }

            /// <summary>
            ///  Indicate to client we're doing our own progress after worker completed
            /// </summary>
            private bool mProgressHandledByWorker;
            public bool ProgressHandledByWorker
            {
                get
                {
                    return mProgressHandledByWorker;
                }
                set
                {
                    mProgressHandledByWorker = value;
                }
            }

            /// <summary>
            ///  Indicate to client we're doing handling completion ourselves
            /// </summary>
            private bool mWorkCompletedHandledByWorker;
            public bool WorkCompletedHandledByWorker
            {
                get
                {
                    return mWorkCompletedHandledByWorker;
                }
                set
                {
                    mWorkCompletedHandledByWorker = value;
                }
            }

            /// <summary>
            ///Let the worker see his parent for "exit" signals, etc.
            /// </summary>
            private GeneralSTAThread mThreadSTAParent;
            public GeneralSTAThread ThreadSTAParent
            {
                get
                {
                    return mThreadSTAParent;
                }
                private set
                {
                    mThreadSTAParent = value;
                }
            }

            /// <summary>
            /// Check if the parent thread is exiting
            /// </summary>
            /// <returns></returns>
            public bool ExitThread()
            {
                // With no parent this always reports false, so a worker cannot be asked to exit
                // through these arguments.
                if (ThreadSTAParent != null && ThreadSTAParent.ExitThread)
                {
                    return true;
                }
                return false;
            }

            /// <summary>
            /// Constructor
            /// </summary>
            /// <param name="threadSTAParent"></param>
            public WorkerArguments(GeneralSTAThread threadSTAParent)
            {
                ThreadSTAParent = threadSTAParent;
            }
        }
    }

}
