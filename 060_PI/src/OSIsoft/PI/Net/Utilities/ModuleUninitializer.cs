/*
 * Keeps one process-wide stack of EventHandler callbacks and runs them when the current AppDomain
 * unloads or the process exits. The static constructor creates the single instance, whose
 * constructor subscribes SingletonDomainUnload to both events. AddHandler and
 * SingletonDomainUnload take the same static lock, so registration and the final run never
 * overlap. Also declares an exception type with default and serialization constructors.
 */
namespace OSIsoft.PI.Net.Utilities
{
	using System;
	using System.Collections;
	using System.Runtime.CompilerServices;
	using System.Runtime.ConstrainedExecution;
	using System.Security;
	using System.Threading;
	
	internal class ModuleUninitializer : Stack
	{
	    private static object @lock = new object();
	
	    [SecurityCritical]
	    static ModuleUninitializer()
	    {
	        _ModuleUninitializer = new ModuleUninitializer();
	    }
	
	    internal static ModuleUninitializer _ModuleUninitializer;
	
	    // Constructor
	    [SecuritySafeCritical]
	    private ModuleUninitializer()
	    {
	        var handler = new EventHandler(SingletonDomainUnload);
	        AppDomain.CurrentDomain.DomainUnload += handler;
	        AppDomain.CurrentDomain.ProcessExit += handler;
	    }
	
	    // SingletonDomainUnload.
	    [PrePrepareMethod]
	    [SecurityCritical]
	    private void SingletonDomainUnload(object source, EventArgs arguments)
	    {
	        bool lockTaken = false;
	        RuntimeHelpers.PrepareConstrainedRegions();
	        try
	        {
	            RuntimeHelpers.PrepareConstrainedRegions();
	            Monitor.Enter(@lock, ref lockTaken);
	            // Enumerating the Stack yields the most recently pushed handler first, so
	            // callbacks run in reverse order of registration; an exception from one stops the
	            // rest.
	            foreach (EventHandler handler in this)
	            {
	                handler(source, arguments);
	            }
	        }
	        finally
	        {
	            // Exit is called only if Enter actually acquired the lock, so a failure before
	            // acquisition does not release a lock this thread never held.
	            if (lockTaken)
	            {
	                Monitor.Exit(@lock);
	            }
	        }
	    }
	
	    [SecuritySafeCritical]
	    internal void AddHandler(EventHandler handler)
	    {
	        bool lockTaken = false;
	        RuntimeHelpers.PrepareConstrainedRegions();
	        try
	        {
	            RuntimeHelpers.PrepareConstrainedRegions();
	            Monitor.Enter(@lock, ref lockTaken);
	            // Prepares the delegate ahead of time so it is ready to run when it is invoked
	            // during unload.
	            RuntimeHelpers.PrepareDelegate(handler);
	            Push(handler);
	        }
	        finally
	        {
	            if (lockTaken)
	            {
	                Monitor.Exit(@lock);
	            }
	        }
	    }
	}
	
	[Serializable]
	internal class OpenMPWithMultipleAppdomainsException : Exception
	{
	    /// <summary>
	    /// Serialization constructor, used when an instance of this exception is deserialized.
	    /// </summary>
	    protected OpenMPWithMultipleAppdomainsException(System.Runtime.Serialization.SerializationInfo info, 
	                                                    System.Runtime.Serialization.StreamingContext context) 
	                                                    : base(info, context)
	    {
	    }
	
	    public OpenMPWithMultipleAppdomainsException()
	    {
	    }
	}
}
