using System.Linq;

namespace SMCoreContracts
{
    /// <summary>
    /// Pairs a resource with the resource produced by connecting it; neither value is validated.
    /// </summary>
    public class SnapConnectResult
    {
        /// <summary>
        /// The resource that we are connecting
        /// </summary>
        public SDStorageResource Resource { get; set;}

        /// <summary>
        /// The resource that resulted from connecting
        /// </summary>
        public SDStorageResource ConnectedResource { get; set; }

         /// <summary>
        /// Default constructor
        /// </summary>
         public SnapConnectResult()
        {
        }
        public SnapConnectResult(SDStorageResource resource, SDStorageResource connectedResource)
        {
            Resource = resource;
            ConnectedResource = connectedResource;
        }
    }
}
