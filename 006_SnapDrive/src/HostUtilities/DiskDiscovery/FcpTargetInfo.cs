namespace SnapDrive.HostUtilities.DiskDiscovery
{
    /// <summary>
    /// Used as return value.
    /// </summary>
    public class FcpTargetInfo
    {
        /// <summary>
        /// SD_STC_SUB_STORAGE_INFO.SelectiveInfo.FcpTargetInfo.FcNodeName
        /// </summary>
        public string NodeName;

        /// <summary>
        /// SD_STC_SUB_STORAGE_INFO.SelectiveInfo.FcpTargetInfo.FcPortName
        /// </summary>
        public string PortName;

        /// <summary>
        /// SD_STC_SUB_STORAGE_INFO.SelectiveInfo.FcpTargetInfo.AdapterName
        /// </summary>
        public string AdapterName;

        /// <summary>
        /// Only the port name is shown; it may be null when not filled in.
        /// </summary>
        public override string ToString()
        {
            return PortName;
        }
    }
}
