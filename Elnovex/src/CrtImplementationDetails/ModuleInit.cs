/*
 * Keeps a process-wide stack of event handlers and runs them when the current AppDomain unloads or
 * the process exits. The static constructor creates the shared lock and the single instance, whose
 * constructor subscribes SingletonDomainUnload to both runtime events. AddHandler pushes handlers
 * under that lock, and the unload callback runs them under the same lock, newest first. An
 * exception type with a default and a serialization constructor follows.
 */
namespace CrtImplementationDetails;

using global::System;
using global::System.Collections;
using global::System.Reflection;
using global::System.Runtime.CompilerServices;
using global::System.Runtime.ConstrainedExecution;
using global::System.Runtime.Serialization;
using global::System.Security;
using global::System.Security.Permissions;
using global::System.Threading;

internal class ModuleUninitializer : Stack
{
    [SecuritySafeCritical]
    internal void AddHandler(EventHandler handler)
    {
        // lockTaken tells the finally block whether Enter really took the lock, so Exit runs only
        // for a lock that is held.
        bool lockTaken = false;
        RuntimeHelpers.PrepareConstrainedRegions();
        try
        {
            RuntimeHelpers.PrepareConstrainedRegions();
            Monitor.Enter(ModuleUninitializer.@lock, ref lockTaken);
            // Preparing the delegate now lets it be called later from the unload path inside a
            // constrained region.
            RuntimeHelpers.PrepareDelegate(handler);
            this.Push(handler);
        }
        finally
        {
            if (lockTaken)
            {
                Monitor.Exit(ModuleUninitializer.@lock);
            }
        }
    }

    [SecuritySafeCritical]
    private ModuleUninitializer()
    {
        // One delegate serves both events, so whichever one the runtime raises runs the stored
        // handlers.
        EventHandler handler = new EventHandler(this.SingletonDomainUnload);
        AppDomain.CurrentDomain.DomainUnload += handler;
        AppDomain.CurrentDomain.ProcessExit += handler;
    }

    [PrePrepareMethod, SecurityCritical]
    private void SingletonDomainUnload(object source, EventArgs arguments)
    {
        bool flag = false;
        RuntimeHelpers.PrepareConstrainedRegions();
        try
        {
            RuntimeHelpers.PrepareConstrainedRegions();
            Monitor.Enter(@lock, ref flag);
            // A Stack enumerates from the top, so handlers run in reverse order of AddHandler; a
            // handler that throws ends the loop, and the finally blocks still dispose the
            // enumerator and release the lock.
            IEnumerator enumerator = base.GetEnumerator();
            try
            {
                while (enumerator.MoveNext())
                {
                    EventHandler handler;
                    handler = (EventHandler) enumerator.Current;
                    handler(source, arguments);
                }
            }
            finally
            {
                IDisposable disposable = enumerator as IDisposable;
                if (disposable != null)
                {
                    disposable.Dispose();
                }
            }
        }
        finally
        {
            if (flag)
            {
                Monitor.Exit(@lock);
            }
        }
    }

    [SecurityCritical]
    static ModuleUninitializer()
    {
        @lock = new object();
        _ModuleUninitializer = new ModuleUninitializer();
    }

    private static object @lock;
    internal static ModuleUninitializer _ModuleUninitializer;
}

[Serializable]
internal class OpenMPWithMultipleAppdomainsException : Exception
{
    /// <summary>
    /// Lets the exception be rebuilt from SerializationInfo when it is serialized, for example
    /// across an AppDomain boundary.
    /// </summary>
    protected OpenMPWithMultipleAppdomainsException(SerializationInfo info, StreamingContext context) : base(info, context)
    {
    }

    public OpenMPWithMultipleAppdomainsException()
    {
    }
}
