namespace SnapDrive.Pelnetia.Common.Infrastructure
{
    /// <summary>
    /// A pool of resources of type T kept per identity I: a resource is handed out in a handle and
    /// given back to the pool when the handle is disposed.
    /// </summary>
    public interface IResourcePool<I, T>
    {
        /// <summary>
        /// Gets a handle on a resource for the identity.
        /// </summary>
        PelnetiaObjectHandle<T> GetResource(I identity);

        /// <summary>
        /// Gives the resource held by the handle back to the pool.
        /// </summary>
        void ReleaseResource(PelnetiaPooledObjectHandle<I, T> handle);
    }
}
