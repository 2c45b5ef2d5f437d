namespace SMCoreContracts {
    using System.Xml.Serialization;

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("svcutil", "3.0.4506.2152")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute()]
    public class StorageCreateParams {

        private bool manualIGroupMgmtField;

        private HostInitiatorPorts[] initiatorInfoField;
        
        private string[] iGroupNamesField;

        private LunInformation[] lunInfoField;
        
        private ClusterGroupInfo clusterGroupInfoField;
        
        private bool sharedDiskField;
        
        private DiskGroup diskGroupField;
        
        private bool addCreateDiskGroupField;

        private bool addCreateDiskGroupFieldSpecified;

        private HostVolumeParams hostVolumeInfoField;
        
        private bool createVolumeField;
        
        private bool createVolumeFieldSpecified;
        
        private FileSystemParams fileSystemInfoField;
        
        private bool createFileSystemField;

        private bool createFileSystemFieldSpecified;

        private bool spaceReserveField;

        private bool spaceReserveFieldSpecified;
        
        private bool clusteredSharedVolume;
        
        private bool automaticPortSetManagement;

        private bool automaticPortSetManagementSpecified;

        private string portSet;
        
        private System.Nullable<bool> rawDeviceMapping;
        
        private string datastore;

        private System.Nullable<bool> autoNameField;

        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=0)]
        public bool ManualIGroupMgmt {
            get {
                return this.manualIGroupMgmtField;
            }
            set {
                this.manualIGroupMgmtField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlArrayAttribute(Order=1)]
        [System.Xml.Serialization.XmlArrayItemAttribute()]
        public HostInitiatorPorts[] InitiatorInfo {
            get {
                return this.initiatorInfoField;
            }
            set {
                this.initiatorInfoField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlArrayAttribute(Order=2)]
        [System.Xml.Serialization.XmlArrayItemAttribute("iGroupName", IsNullable=false)]
        public string[] iGroupNames {
            get {
                return this.iGroupNamesField;
            }
            set {
                this.iGroupNamesField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlArrayAttribute(Order=3)]
        [System.Xml.Serialization.XmlArrayItemAttribute()]
        public LunInformation[] LunInfo {
            get {
                return this.lunInfoField;
            }
            set {
                this.lunInfoField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=4)]
        public ClusterGroupInfo ClusterGroupInfo {
            get {
                return this.clusterGroupInfoField;
            }
            set {
                this.clusterGroupInfoField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=5)]
        public bool SharedDisk {
            get {
                return this.sharedDiskField;
            }
            set {
                this.sharedDiskField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=6)]
        public DiskGroup DiskGroup {
            get {
                return this.diskGroupField;
            }
            set {
                this.diskGroupField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=7)]
        public bool AddCreateDiskGroup {
            get {
                return this.addCreateDiskGroupField;
            }
            set {
                this.addCreateDiskGroupField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool AddCreateDiskGroupSpecified {
            get {
                return this.addCreateDiskGroupFieldSpecified;
            }
            set {
                this.addCreateDiskGroupFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=8)]
        public HostVolumeParams HostVolumeInfo {
            get {
                return this.hostVolumeInfoField;
            }
            set {
                this.hostVolumeInfoField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=9)]
        public bool CreateVolume {
            get {
                return this.createVolumeField;
            }
            set {
                this.createVolumeField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool CreateVolumeSpecified {
            get {
                return this.createVolumeFieldSpecified;
            }
            set {
                this.createVolumeFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=10)]
        public FileSystemParams FileSystemInfo {
            get {
                return this.fileSystemInfoField;
            }
            set {
                this.fileSystemInfoField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=11)]
        public bool CreateFileSystem {
            get {
                return this.createFileSystemField;
            }
            set {
                this.createFileSystemField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool CreateFileSystemSpecified {
            get {
                return this.createFileSystemFieldSpecified;
            }
            set {
                this.createFileSystemFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=12)]
        public bool SpaceReserve {
            get {
                return this.spaceReserveField;
            }
            set {
                this.spaceReserveField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool SpaceReserveSpecified {
            get {
                return this.spaceReserveFieldSpecified;
            }
            set {
                this.spaceReserveFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=13)]
        public bool ClusteredSharedVolume {
            get {
                return this.clusteredSharedVolume;
            }
            set {
                this.clusteredSharedVolume = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=14)]
        public bool AutoMaticPortSetManagement {
            get {
                return this.automaticPortSetManagement;
            }
            set {
                this.automaticPortSetManagement = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool AutoMaticPortSetManagementSpecified {
            get {
                return this.automaticPortSetManagementSpecified;
            }
            set {
                this.automaticPortSetManagementSpecified = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=15)]
        public string PortSet {
            get {
                return this.portSet;
            }
            set {
                this.portSet = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=16)]
        public System.Nullable<bool> RawDeviceMapping {
            get {
                return this.rawDeviceMapping;
            }
            set {
                this.rawDeviceMapping = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=17)]
        public string Datastore {
            get {
                return this.datastore;
            }
            set {
                this.datastore = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=18)]
        public System.Nullable<bool> AutoName {
            get {
                return this.autoNameField;
            }
            set {
                this.autoNameField = value;
            }
        }
    }
}
