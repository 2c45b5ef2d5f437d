/*
 * Base for disposable proxies: subclasses override DisposeManaged and DisposeUnManaged, and the
 * disposed flag stops a second pass from running them again; a finalizer-driven pass skips
 * DisposeManaged.
 */
using System;

namespace SnapDrive.Proxy
{
    public abstract class DisposableBase : IDisposable
    {
        object lockDisposable = new object();
        bool disposed = false;
        
        public void Dispose()
        {
            // The lock serializes concurrent Dispose calls so a second caller sees the flag set
            // and does nothing.
            lock (lockDisposable)
            {
                Dispose(true);
                GC.SuppressFinalize(this);
            }
        }
        
        ~DisposableBase()
        {
            Dispose(false);
        }
        
        protected virtual void DisposeManaged()
        {                
        }

        protected virtual void DisposeUnManaged()
        {
        }

        protected virtual void Dispose(bool disposing)
        {
            if (!disposed)
            {
                if (disposing)
                {
                    DisposeManaged();                    
                }
                DisposeUnManaged();
                disposed = true;
            }
        }        
    }
}
