namespace SnapDrive.Proxy
{
    /// <summary>
    /// Versioned endpoint formats with {0} for the host and {1} for the port. Some example remarks
    /// omit the port even though the format needs both values.
    /// </summary>
    public static class LegacyEndpointUrls
    {
        #region Discovery Operations
        /// <summary>
        /// Endpoint URL for discovery service
        /// </summary>
        /// <remarks>
        /// Example "net.tcp://localhost:8080/SnapDrive/SDDiscovery/v_10"
        /// </remarks>
        public const string DiscoveryServiceBaseAddress = @"net.tcp://{0}:{1}/SnapDrive/SDDiscovery/v_10";

        #endregion
        #region SDDataset operations.
        /// <summary>
        /// Endpoint URL for dataset service v1.2
        /// </summary>
        /// <remarks>
        /// Example "net.tcp://localhost:8080/SnapDrive/SDDataset/v_1_2"
        /// </remarks>
        public const string SDDatasetServiceBaseAddress_v1_2 = @"net.tcp://{0}:{1}/SnapDrive/SDDataset/v_1_2";
        /// <summary>
        /// Endpoint URL for dataset service v1.0
        /// </summary>
        /// <remarks>
        /// Example "net.tcp://localhost:8080/SnapDrive/SDDataset/v_10"
        /// </remarks>
        public const string SDDatasetServiceBaseAddress_v10 = @"net.tcp://{0}:{1}/SnapDrive/SDDataset/v_10";
        #endregion

        #region SDSnpashot v1.1
        /// <summary>
        /// Endpoint URL for snapshot service v1.1
        /// </summary>
        /// <remarks>
        /// Example "net.tcp://localhost:808/SnapDrive/SDSnapshot/v_1_1"
        /// </remarks>
        public const string SnapShotServiceBaseAddress_v1_1 = @"net.tcp://{0}:{1}/SnapDrive/SDSnapshot/v_1_1";
        /// <summary>
        /// Endpoint URL for snapshot service v1.0
        /// </summary>
        /// <remarks>
        /// Example "net.tcp://localhost:808/SnapDrive/SDSnapshot/v_10"
        /// </remarks>
        public const string SnapShotServiceBaseAddress_v10 = @"net.tcp://{0}:{1}/SnapDrive/SDSnapshot/v_10";
        #endregion
        #region Provisioning operations

        #region LUN Provisioning operations
        ///<summary>
        /// Endpoint URL for provisioning service
        /// </summary>
        /// <remarks>
        /// Example "net.tcp://localhost:808/SnapDrive/SDProvision_DR"
        /// </remarks>
        public const string LUNProvisioningServiceBaseAddress = @"net.tcp://{0}:{1}/SnapDrive/SDProvision_DR";

        #endregion

        #endregion

        #region SDSnapRemote operations

        #region SnapMirror operations
        /// <summary>
        /// Endpoint URL for snapmirror service v1.0
        /// </summary>
        /// <remarks>
        /// Example "net.tcp://localhost:808/SnapDrive/SDSnapRemote/v_10"
        /// </remarks>
        public const string SnapMirrorServiceBaseAddress = @"net.tcp://{0}:{1}/SnapDrive/SDSnapRemote/v_10";

        /// <summary>
        /// Endpoint URL for snapmirror service v1.3
        /// </summary>
        /// <remarks>
        /// Example "net.tcp://localhost:808/SnapDrive/SDSnapRemote/v_1_3"
        /// </remarks>
        public const string SnapMirrorServiceBaseAddress_v1_3 = @"net.tcp://{0}:{1}/SnapDrive/SDSnapRemote/v_1_3";
        #endregion

        #endregion

        #region SDDataset v1_1 operations.
        /// <summary>
        /// Endpoint URL for dataset service version 1.0
        /// </summary>
        /// <remarks>
        /// Example "net.tcp://localhost:808/SnapDrive/SDDataset/v_10"
        /// </remarks>
        public const string DatasetServiceBaseAddress = @"net.tcp://{0}:{1}/SnapDrive/SDDataset/v_10";
        #endregion
        #region SDAdmin_v10 operations.
        ///<summary>
        /// Endpoint URL for admin operations.
        /// </summary>
        /// <remarks>
        /// Example "net.tcp://localhost:808/SnapDrive/SdAdmin/v_10"
        /// </remarks>
        public const string SDAdminServiceBaseAddress_v10 = @"net.tcp://{0}:{1}/SnapDrive/SDAdmin/v_10";

        #endregion

        ///<summary>Endpoint URL for iGroup management server</summary>
        /// <remarks>
        /// Base address of iGroup management service, the end point at which this service will be reachable
        /// e.g. "net.tcp://localhost/SnapDrive/iGroupManagementService"
        /// </remarks>
        public const string iGroupManagementServiceBaseAddress = "net.tcp://{0}:{1}/SnapDrive/iGroupManagementService";
        /// <summary>
        /// The paths in this class differ from the EndpointUrls paths for the same areas, so the
        /// two sets are not interchangeable.
        /// </summary>
        public const string iSCSIServiceBaseAddress = "net.tcp://{0}:{1}/SnapDrive/iSCSIManagementService";

        /// <summary>
        /// Endpoint URL
        /// </summary>
        public const string ServiceBaseAddress = "net.tcp://{0}:{1}/SnapDrive/";

        /// <summary>
        /// Endpoint URL for Snapvault management service
        /// </summary>
        /// <remarks>
        /// Example "net.tcp://localhost/SnapDrive/SnapVaultManagementService"
        /// </remarks>
        public const string SnapVaultServiceBaseAddress = "net.tcp://{0}:{1}/SnapDrive/SnapVaultManagementService";

        #region
        /// <summary>
        /// The HTTP addresses are not opened by SdChannel, which only creates a channel for net.tcp
        /// URLs.
        /// </summary>
        public const string LUNProvisioningServiceHTTPBaseAddress = "http://{0}:{1}/SnapDrive/HTTPLunProvisioningService";
        #endregion
        #region PathManagementServiceBaseAddress
        /// <summary>
        /// Base address of path management service, the end point at which this service will be reachable
        /// e.g. "net.tcp://localhost/SnapDrive/PathManagementService"
        /// </summary>
        public const string PathManagementServiceBaseAddress = "net.tcp://{0}:{1}/SnapDrive/PathManagementService";

        #endregion

        #region SpaceReclaimerServiceBaseAddress
        /// <summary>
        /// Base address of space reclaimer service, the end point at which this service will be reachable
        /// </summary>
        public const string SpaceReclaimerServiceBaseAddress = "net.tcp://{0}:{1}/SnapDrive/SpaceReclaimerService";
        #endregion

        #region HTTPService endpoints
        /// <summary>
        /// Endpoint URL for HTTP protocol
        /// </summary>
        public const string HTTPServiceBaseAddress = "http://{0}:{1}/SnapDrive/";
        #endregion

        #region Prov_v1_1
        public const string HTTPLunProvisioningMex = "http://{0}:{1}/SnapDrive/mexHTTPLunProvisioningService";

        #endregion
    }
}
