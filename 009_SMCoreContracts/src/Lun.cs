/*
 * Extends the basic LUN description with details of the volume, storage system, HA pairing, and
 * iSCSI and FC targets. It can also be built from an existing LunBaseType.
 */
namespace SMCoreContracts
{
    public class Lun : LunBaseType
    {
        public string Volume { get; set; }
        public string QTree { get; set; }
        public string Snapshot { get; set; }
        public string OntapRevision { get; set; }
        public string SystemSerial { get; set; }
        public string SystemModel { get; set; }
        public long MainStreamSize { get; set; }
        public long PrefixStreamSize { get; set; }
        public long SuffixStreamSize { get; set; }
        public bool HaEnabled { get; set; }
        public bool HaIcConnected { get; set; }
        public string PartnerName { get; set; }
        public int IscsiTargetPortalGroupTag { get; set; }
        public int IscsiTargetPort { get; set; }
        public string IscsiTargetIp { get; set; }
        public string IscsiTargetNodeName { get; set; }
        public string IscsiTargetAdapter { get; set; }
        public string FcpTargetNodeName { get; set; }
        public string FcpTargetPortName { get; set; }
        public string FcpTargetAdapter { get; set; }
        public string FcpTargetAdapterDescription { get; set; }
        public int FcpTargetQueueDepth { get; set; }
        /// <summary>
        /// The ONTAPI version parts are nullable, so an unknown version stays null instead of
        /// reading as 0.
        /// </summary>
        public int? OntapiMajorVersion { get; set; }

        public int? OntapiMinorVersion { get; set; }

        public Lun()
            : base()
        {

        }
        /// <summary>
        /// Copies all ten settable base properties one by one. The implicit base constructor runs
        /// first and creates an IpAddresses list, which is then replaced by lunBase's list, so both
        /// objects share one list. The extended fields keep their defaults: null strings, zero
        /// numbers and false flags.
        /// </summary>
        public Lun(LunBaseType lunBase)
        {
            this.FilerName = lunBase.FilerName;
            this.IpAddresses = lunBase.IpAddresses;
            this.LunPath = lunBase.LunPath;
            this.IGroupName = lunBase.IGroupName;
            this.IGroupType = lunBase.IGroupType;
            this.LunOsType = lunBase.LunOsType;
            this.Status = lunBase.Status;
            this.SerialNumber = lunBase.SerialNumber;
            this.Size = lunBase.Size;
            this.uuid = lunBase.uuid;
        }
    }
}
