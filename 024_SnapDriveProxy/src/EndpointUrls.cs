/*
 * Holds the net.tcp address templates of the SnapDrive services, where {0} takes the host and {1}
 * the port. SdProxyFactory fills them with string.Format, mostly passing GetInstallPort(host) as
 * the port, and wraps the result in an SdChannel, which opens a channel only for net.tcp
 * addresses. They must stay const because several factory methods use them as default values of
 * optional parameters, and C# requires those defaults to be compile-time constants.
 */
namespace SnapDrive.Proxy
{
    public static class EndpointUrls
    {
        #region Snapshot Operations
        /// <summary>
        /// Default endpoint of GetSnapshotProxy. SDSnapshot_v1_1Proxy writes this same path as its
        /// own literal for its SMB channel, so editing this constant leaves that proxy's address
        /// unchanged.
        /// </summary>
        public const string snapshotUrl = "net.tcp://{0}:{1}/SnapDrive/Snapshot";
        #endregion

        #region Discovery Operations
        public const string discoveryUrl = "net.tcp://{0}:{1}/SnapDrive/Discovery";
        #endregion

        #region VirtualMaching, operation URL
        /// <summary>
        /// GetVirtualizationProxy formats this with the port the caller passes, not with
        /// GetInstallPort.
        /// </summary>
        public const string virtualizationUrl = "net.tcp://{0}:{1}/SnapDrive/Virtualization";
        #endregion

        #region SDConfiguration operation URL
        public const string configurationUrl = "net.tcp://{0}:{1}/SnapDrive/Configuration";
        #endregion

        #region StorageResolution operation Channel
        public const string storageResolutionUrl = "net.tcp://{0}:{1}/SnapDrive/StorageResolution";
        #endregion

        #region Shadow Copy Managment
        public const string shadowCopyManagementUrl = "net.tcp://{0}:{1}/SnapDrive/CIFSShadowCopyManagement";
        #endregion

        #region SnapRemote Operations
        public const string snapshotRemoteUrl = "net.tcp://{0}:{1}/SnapDrive/SnapshotRemote";
        #endregion

        #region Admin
        /// <summary>
        /// Used by GetAdminProxy; the Info variant on the next line is used by GetSDAdminInfoProxy,
        /// each against its own path.
        /// </summary>
        public const string admintUrl = "net.tcp://{0}:{1}/SnapDrive/SDAdminNext";
        public const string admintUrlInfo = "net.tcp://{0}:{1}/SnapDrive/SDAdminInfo";
        #endregion

        #region Provisioning Management
        public const string provisioningManagementUrl = "net.tcp://{0}:{1}/SnapDrive/ProvisioningManagement";
        #endregion

        #region IscsiManagmentURL
        public const string iscsiManagementUrl = "net.tcp://{0}:{1}/SnapDrive/iSCSIManagement";
        #endregion

        #region FcpManagementURL
        public const string fcpManagementUrl = "net.tcp://{0}:{1}/SnapDrive/FCPManagement";
        #endregion

        #region SD plugIn
        public const string SdPlugIn = "net.tcp://{0}:{1}/SnapDrive/Plugin";
        #endregion

        #region Igroup Management
        public const string igroupManagement = "net.tcp://{0}:{1}/SnapDrive/IgroupManagement";
        #endregion

        #region Lun Management
        public const string lunManagement = "net.tcp://{0}:{1}/SnapDrive/LunManagement";
        #endregion

        #region Admin Management
        public const string adminManagement = "net.tcp://{0}:{1}/SnapDrive/Management";
        #endregion

        #region VSSSupportURL
        /// <summary>
        /// GetVssSupportProxy fills this with the caller's port and opens it as a duplex channel,
        /// with the event sink as the callback instance.
        /// </summary>
        public const string vssSupport = "net.tcp://{0}:{1}/SnapDrive/VSSSupport";
        #endregion

        #region SDVMWareManagementURL
        public const string vmwareManagement = "net.tcp://{0}:{1}/SnapDrive/VMWareManagement";
        #endregion

        #region CloneSplit operation Proxy
        public const string cloneSplitUrl = "net.tcp://{0}:{1}/SnapDrive/SDCloneSplit";
        #endregion

        #region SAL Snapshot operation
        public const string salSnapshotURL = "net.tcp://{0}:{1}/SnapDrive/SnapshotManagement";
        #endregion

        #region Alua operations proxy
        public const string aluaManagementUrl = "net.tcp://{0}:{1}/SnapDrive/AluaManagement";
        #endregion

    }
}
