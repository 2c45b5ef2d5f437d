using System;

namespace SnapDrive.Pelnetia.Common.Infrastructure
{
    /// <summary>
    /// PoolConfigurationSettings tells configuration used for creating resource pool
    /// </summary>
    public class PoolConfigurationSettings<I, T>
    {
        /// <summary>
        /// Initializes a new instance of the PoolConfigurationSettings class.
        /// Max items = -1, Initilaizer = null and disposable
        /// </summary>
        public PoolConfigurationSettings()
        {
            // default is max count of elements -1, initializor function null, dispose resource is true.
            this.MaxElementCount = -1;
            // With no initializor the pool is assumed to be given resources some other way; -1 is
            // the default element limit.
            this.Initializor = null;
            this.DisposeResource = true;
        }

        /// <summary>
        /// Initializes a new instance of the PoolConfigurationSettings class.
        /// </summary>
        /// <param name="maxElementCount">Max items</param>
        /// <param name="initializor">Initilaizer function</param>
        /// <param name="disposeResource">Disposable</param>
        public PoolConfigurationSettings(int maxElementCount, Func<I, T> initializor,  bool disposeResource = true)
        {
            this.Initializor = initializor;
            // The value is stored as given; no range check is made, so zero or negatives other
            // than -1 pass through unchanged.
            this.MaxElementCount = maxElementCount;
            this.DisposeResource = disposeResource;
        }

        /// <summary>
        /// Gets or sets initializor function.
        /// </summary>
        public Func<I, T> Initializor { get; set; }
       
        /// <summary>
        /// Gets or sets DisposeResource
        /// </summary>
        public bool DisposeResource { get; set; }

        /// <summary>
        /// Gets or sets MaxElementCount
        /// </summary>
        public int MaxElementCount { get; set; }
    }
}
