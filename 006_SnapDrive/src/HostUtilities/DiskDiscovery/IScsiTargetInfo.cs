namespace SnapDrive.HostUtilities.DiskDiscovery
{
    /// <summary>
    /// Used as return value.
    /// </summary>
    public class IScsiTargetInfo
    {
        /// <summary>
        /// SD_STC_SUB_STORAGE_INFO.SelectiveInfo.IScsiTargetInfo.PortalTag
        /// </summary>
        public int PortalTag;

        /// <summary>
        /// IScsiTargetInfo.TcpPort
        /// </summary>
        public int TcpPort;

        /// <summary>
        /// IScsiTargetInfo.PortalIp
        /// </summary>
        public string IpAddress;

        /// <summary>
        /// IScsiTargetInfo.TargetIqn
        /// </summary>
        public string NodeName;

        /// <summary>
        /// IScsiTargetInfo.InitiatorName
        /// </summary>
        public string AdapterName;

        public override string ToString()
        {
            return (IpAddress == null)
                       ? base.ToString()
                       : string.Format("{0}:{1}", IpAddress, TcpPort);
        }
    }
}
