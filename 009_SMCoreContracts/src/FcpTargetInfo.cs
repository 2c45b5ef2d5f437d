namespace SMCoreContracts
{
    /// <summary>
    /// Fibre Channel HBA identifiers for a LUN reached over FCP.
    /// </summary>
    public class FcpTargetInfo
    {
        // (Description is from Microsoft Windows SDK ...\iSCSIDsc.h %override)
        // This value corresponds to the worldwide name (WWN) of an HBA port.
        public string NodeName
        {
            get;
            set;
        }
        // (Description is from Microsoft Windows SDK ...\iSCSIDsc.h %override)
        // This value corresponds to the worldwide port name (WWPN) of an HBA port.
        public string PortName
        {
            get;
            set;
        }

        public string AdapterName
        {
            get;
            set;
        }
        /// <summary>
        /// Returns the port name only, which is null when it is unset.
        /// </summary>
        public override string ToString()
        {
            return PortName;
        }
    }
}
