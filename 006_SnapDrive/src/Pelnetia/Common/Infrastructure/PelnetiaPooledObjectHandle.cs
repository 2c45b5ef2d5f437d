namespace SnapDrive.Pelnetia.Common.Infrastructure
{
    /// <summary>
    /// PelnetiaPooledObjectHandle
    /// </summary>
    /// <typeparam name="I"></typeparam>
    /// <typeparam name="T"></typeparam>
    public class PelnetiaPooledObjectHandle<I, T> : PelnetiaObjectHandle<T>
    {
        /// <summary>
        /// Initializes a new instance of the PelnetiaPooledObjectHandle class.
        /// </summary>
        public PelnetiaPooledObjectHandle()
            : base()
        {
        }

        /// <summary>
        /// Initializes a new instance of the PelnetiaPooledObjectHandle class.
        /// </summary>
        public PelnetiaPooledObjectHandle(I identity, T resource, IResourcePool<I, T> pool)
            : base()
        {
            this.Instance = resource;
            this.Identity = identity;
            this.Pool = pool;
        }

        /// <summary>
        /// Gets or sets the resource identity.
        /// </summary>
        public I Identity { get; set; }        

        /// <summary>
        /// Gets or sets the pool to which the underlying resource belongs to.
        /// </summary>
        public IResourcePool<I, T> Pool { get; set; }

        #region Public Methods
        /// <summary>
        /// Checks if valid.
        /// </summary>
        /// <returns>true if valid; false otherwise</returns>
        public override bool IsValid()
        {
            // A pooled handle is usable only with all three of identity, resource and owning pool
            // set.
            if (this.Identity == null || this.Instance == null || this.Pool ==null)
            {
                return false;
            }

            return true;
        }
        #endregion

        #region Private Methods
        /// <summary>
        /// override the dispose managed resources to return the resource to pool
        /// </summary>
        protected override void DisposeManaged()
        {
            // Disposing the handle returns it to its pool rather than disposing the resource; a
            // handle built without a pool releases nothing.
            if (this.Pool != null)
            {
                this.Pool.ReleaseResource(this);
            }

            // Clearing Pool makes a second dispose skip the release, so a resource is not handed
            // back twice.
            this.Pool = null;
        }
        #endregion
    }
}
