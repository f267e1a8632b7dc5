/*
 * Keeps one shared stack of cleanup handlers and runs them when the application domain unloads or
 * the process exits. The static constructor builds the single instance, and that instance's
 * constructor subscribes SingletonDomainUnload to both events. AddHandler pushes a handler while
 * holding a static lock, and the unload method walks the stack under the same lock. A Stack
 * enumerates from the top, so handlers run in reverse order of registration.
 */
namespace e
{
    using System;
    using System.Collections;
    using System.Runtime.CompilerServices;
    using System.Runtime.ConstrainedExecution;
    using System.Security;
    using System.Threading;

    internal class ModuleUninitializer : Stack
    {
        // Fields
        private static object @lock;
        /// <summary>
        /// The only instance. The constructor is private, so every handler goes onto this one
        /// stack.
        /// </summary>
        internal static ModuleUninitializer _ModuleUninitializer;

        // Methods
        [SecurityCritical]
        static ModuleUninitializer()
        {
            // The lock is assigned before the instance exists, so it is ready for the first
            // AddHandler call.
            ModuleUninitializer.@lock = new object();
            ModuleUninitializer._ModuleUninitializer = new ModuleUninitializer();
        }

        [SecuritySafeCritical]
        private ModuleUninitializer()
        {
            EventHandler handler = new EventHandler(this.SingletonDomainUnload);
            AppDomain.CurrentDomain.DomainUnload += handler;
            // The same delegate is attached to both events, so either event runs the whole stack.
            AppDomain.CurrentDomain.ProcessExit += handler;
        }

        [SecuritySafeCritical]
        internal void AddHandler(EventHandler handler)
        {
            bool lockTaken = false;
            // Marks the try/finally as a constrained region, so the finally that releases the lock
            // can run even under runtime failures.
            RuntimeHelpers.PrepareConstrainedRegions();
            try
            {
                // lockTaken shows whether the lock was actually acquired, so the finally block
                // releases it only in that case.
                Monitor.Enter(ModuleUninitializer.@lock, ref lockTaken);
                // Prepares the handler's code at registration rather than during unload.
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

        [PrePrepareMethod, SecurityCritical]
        private void SingletonDomainUnload(object source, EventArgs arguments)
        {
            bool lockTaken = false;
            RuntimeHelpers.PrepareConstrainedRegions();
            try
            {
                Monitor.Enter(ModuleUninitializer.@lock, ref lockTaken);
                // Enumerating does not pop anything, so the handlers remain on the stack after
                // they run.
                IEnumerator enumerator = this.GetEnumerator();
                try
                {
                    // If a handler throws, the handlers below it are skipped. The finally blocks
                    // still dispose the enumerator and release the lock.
                    while (enumerator.MoveNext())
                    {
                        EventHandler handler = (EventHandler) enumerator.Current;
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
                if (lockTaken)
                {
                    Monitor.Exit(ModuleUninitializer.@lock);
                }
            }
        }
    }
}
