using System;
using System.Linq;

namespace SnapDrive.Pelnetia.Common.Infrastructure
{
    /// <summary>
    /// Object deriving from <see cref="PelnetiaDisposableBase"/>, can create an instance with use of keyword using, which automatically calls dispose on it once it goes
    /// out of scope. It is not mandatory to make an instance with the using keyword. Any instance (created without using keyword) of type
    /// deriving from PelnetiaDisposableBase can directly call Dispose method on this instance to dispose the object.
    /// </summary>
    /// <remarks>
    /// Method <see cref="PelnetiaDisposableBase.Dispose()"/> for managed resources should also invoke the instance method <see cref="PelnetiaDisposableBase.DisposeManaged()"/> for its cleanup.
    /// Method <see cref="PelnetiaDisposableBase.Dispose()"/> for unmanaged resources should also invoke the instance method <see cref="PelnetiaDisposableBase.DisposeUnManaged()"/> for its cleanup.
    /// </remarks>
    public abstract class PelnetiaDisposableBase : IDisposable
    {
        /// <summary>
        /// Object to synchronize calls to Dispose
        /// </summary>
        private object lockDisposable = new object();

        /// <summary>
        /// Dispose pattern
        /// </summary>
        private bool disposed = false;

        #region Dispose pattern implementation

        /// <summary>
        /// Public implementation of Dispose pattern callable by consumers.
        /// </summary>
        public void Dispose()
        {
            // The lock stops two threads from running the cleanup at the same time. The finalizer
            // path does not take this lock.
            lock (lockDisposable)
            {
                Dispose(true);
                // SuppressFinalize is called only after cleanup. Once an explicit Dispose has run,
                // the finalizer does not run again.
                GC.SuppressFinalize(this);
            }
        }

        /// <summary>
        /// Finalizer
        /// </summary>
        ~PelnetiaDisposableBase()
        {
            //Do not call Dispose on any other contained object here, the contained object definitely must be implementing the Finalizer as well,
            //which will be invoked during a non deterministic timing.
            Dispose(false);
        }

        /// <summary>
        /// Override this method from derived class for any Managed object deallocataion
        /// </summary>
        protected virtual void DisposeManaged()
        { }

        /// <summary>
        /// Override this method from derived class for any Unmanaged object deallocataion
        /// </summary>
        protected virtual void DisposeUnManaged()
        { }

        /// <summary>
        /// Dispose pattern
        /// </summary>
        /// <param name="disposing"></param>
        protected virtual void Dispose(bool disposing)
        {
            // The disposed flag turns every call after the first successful one into a no-op.
            if (!disposed)
            {
                // disposing is false only when called from the finalizer. At that point managed
                // objects may already have been finalized, so DisposeManaged is skipped.
                if (disposing)
                {
                    //Clean up managed objects by calling their Dispose() methods.
                    DisposeManaged();
                }

                // Clean up unmanaged objects
                DisposeUnManaged();

                // The flag is set only after both cleanups return. If an override throws, a later
                // Dispose call runs the cleanup again.
                disposed = true;
            }
        }

        #endregion
    }
}
