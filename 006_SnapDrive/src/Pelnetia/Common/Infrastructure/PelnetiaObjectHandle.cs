namespace SnapDrive.Pelnetia.Common.Infrastructure
{
    /// <summary>
    /// Base class for any type of resource object
    /// </summary>
    public class PelnetiaObjectHandle<T> : PelnetiaDisposableBase
    {
        #region Constructors and Destructors

        /// <summary>
        /// Initializes a new instance of the PelnetiaObjectHandle class.
        /// </summary>
        public PelnetiaObjectHandle()
        {
        }

        /// <summary>
        /// Initializes a new instance of the PelnetiaObjectHandle class.
        /// </summary>
        /// <param name="instance">instance of the underlying object type</param>
        public PelnetiaObjectHandle(T instance)
        {
            this.Instance = instance;
        }

        #endregion

        #region Public Properties
        /// <summary>
        /// Gets or sets the underlying instance.
        /// </summary>
        public T Instance { get; set; }

        #endregion

        #region Public Methods
        /// <summary>
        /// Checks if valid.
        /// </summary>
        /// <returns>true if valid; false otherwise</returns>
        public virtual bool IsValid()
        {
            // Only a null instance counts as invalid; for value types T this is never true.
            if (this.Instance == null)
            {
                return false;
            }

            return true;
        }
        #endregion

        #region Public operators
        /// <summary>
        /// Casts the PelnetiaObjectHandle to its underlying instance
        /// </summary>
        /// <param name="handle">Object that must be casted</param>
        /// <returns>The underlying member of the object being cast</returns>
        public static implicit operator T(PelnetiaObjectHandle<T> handle)
        {
            // Dereferences handle, so converting a null handle throws NullReferenceException.
            return handle.Instance;
        }
        #endregion
    }
}
