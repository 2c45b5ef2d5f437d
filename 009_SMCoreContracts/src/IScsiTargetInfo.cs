namespace SMCoreContracts
{
    /// <summary>
    /// iSCSI portal and session endpoint details for a LUN reached over iSCSI.
    /// </summary>
    public class IScsiTargetInfo
    {
        // (Description is from Microsoft Windows SDK ...\iScsiApi.h %override)
        // This value should be unique across all currently discovered iSCSI session
        // connection endpoints. The value should be 1-based. A value of 0 may be used
        // to indicate that the actual value is unknown.
        public int PortalTag
        {
            get;
            set;
        }
        // (Description is from Microsoft Windows SDK ...\iScsiApi.h %override)
        // The destination TCP port number for a TCP endpoint connection.
        public int TcpPort
        {
            get;
            set;
        }
        // (Description is from Microsoft Windows SDK ...\iScsiApi.h %override)
        // The IPv4 or IPv6 address for the storage target.
        public string IpAddress
        {
            get;
            set;
        }
        // (Description is from Microsoft Windows SDK ...\iScsiApi.h %override)
        // The TargetName value already stored in the Nodes collection.
        // (In MS's API, this value is in wide chars, and 'TCHAR' can't be used in C#).
        // The NodeName specifies a target IQN that should be configured for
        // discovery on the portal.
        public string NodeName
        {
            get;
            set;
        }
        // (Description is from Microsoft Windows SDK ...\iScsiApi.h %override)
        // The iSCSI driver instance name for the HBA associated with the iSCSI session.
        public string AdapterName
        {
            get;
            set;
        }
        public override string ToString()
        {
            return (IpAddress != null ? string.Format("{0}:{1}", IpAddress, TcpPort) : base.ToString());
        }
    }
}
