namespace SMCoreContracts {
    using System.Xml.Serialization;
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("svcutil", "3.0.4506.2152")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute()]
    public partial class StorageConnectParams {
        
        private string storageSystemNameField;
        
        private string snapshotNameField;
        
        private string lunPathField;
        
        private bool fromSnapshotField;
        
        private bool fromSnapshotFieldSpecified;
        
        private bool sharedDiskField;
        
        private bool alreadyMappedField;
        
        private bool alreadyMappedFieldSpecified;
        
        private bool manualIGroupMgmtField;
        
        private bool manualIGroupMgmtFieldSpecified;
        
        private HostInitiatorPorts[] initiatorInfoField;
        
        private string[] iGroupNamesField;
        
        private ClusterGroupInfo clusterGroupInfoField;
        
        private string diskGroupNameField;
        
        private bool addCreateDiskGroupField;
        
        private bool addCreateDiskGroupFieldSpecified;
        
        private HostVolumeParams[] hostVolumeParamsField;
        
        private bool createVolumeField;
        
        private bool createVolumeFieldSpecified;
        
        private FileSystemParams fileSystemParamsField;
        
        private bool createFileSystemField;
        
        private bool createFileSystemFieldSpecified;
        
        private bool clusteredSharedVolumeField;
        
        private bool automaticPortSetManagementField;
        
        private bool automaticPortSetManagementFieldSpecified;
        
        private string portSetField;
        
        private System.Nullable<bool> rawDeviceMappingField;
        
        private string datastoreField;
        
        private System.Nullable<bool> autoNameField;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=0)]
        public string StorageSystemName {
            get {
                return this.storageSystemNameField;
            }
            set {
                this.storageSystemNameField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=1)]
        public string SnapshotName {
            get {
                return this.snapshotNameField;
            }
            set {
                this.snapshotNameField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=2)]
        public string LunPath {
            get {
                return this.lunPathField;
            }
            set {
                this.lunPathField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=3)]
        public bool FromSnapshot {
            get {
                return this.fromSnapshotField;
            }
            set {
                this.fromSnapshotField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool FromSnapshotSpecified {
            get {
                return this.fromSnapshotFieldSpecified;
            }
            set {
                this.fromSnapshotFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=4)]
        public bool SharedDisk {
            get {
                return this.sharedDiskField;
            }
            set {
                this.sharedDiskField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=5)]
        public bool AlreadyMapped {
            get {
                return this.alreadyMappedField;
            }
            set {
                this.alreadyMappedField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool AlreadyMappedSpecified {
            get {
                return this.alreadyMappedFieldSpecified;
            }
            set {
                this.alreadyMappedFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=6)]
        public bool ManualIGroupMgmt {
            get {
                return this.manualIGroupMgmtField;
            }
            set {
                this.manualIGroupMgmtField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool ManualIGroupMgmtSpecified {
            get {
                return this.manualIGroupMgmtFieldSpecified;
            }
            set {
                this.manualIGroupMgmtFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlArrayAttribute(Order=7)]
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
        [System.Xml.Serialization.XmlArrayAttribute(Order=8)]
        [System.Xml.Serialization.XmlArrayItemAttribute("Name")]
        public string[] iGroupNames {
            get {
                return this.iGroupNamesField;
            }
            set {
                this.iGroupNamesField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=9)]
        public ClusterGroupInfo ClusterGroupInfo {
            get {
                return this.clusterGroupInfoField;
            }
            set {
                this.clusterGroupInfoField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=10)]
        public string DiskGroupName {
            get {
                return this.diskGroupNameField;
            }
            set {
                this.diskGroupNameField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=11)]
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
        [System.Xml.Serialization.XmlArrayAttribute(Order=12)]
        [System.Xml.Serialization.XmlArrayItemAttribute()]
        public HostVolumeParams[] HostVolumeParams {
            get {
                return this.hostVolumeParamsField;
            }
            set {
                this.hostVolumeParamsField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=13)]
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
        [System.Xml.Serialization.XmlElementAttribute(Order=14)]
        public FileSystemParams FileSystemParams {
            get {
                return this.fileSystemParamsField;
            }
            set {
                this.fileSystemParamsField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=15)]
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
        [System.Xml.Serialization.XmlElementAttribute(Order=16)]
        public bool ClusteredSharedVolume {
            get {
                return this.clusteredSharedVolumeField;
            }
            set {
                this.clusteredSharedVolumeField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=17)]
        public bool AutoMaticPortSetManagement {
            get {
                return this.automaticPortSetManagementField;
            }
            set {
                this.automaticPortSetManagementField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool AutoMaticPortSetManagementSpecified {
            get {
                return this.automaticPortSetManagementFieldSpecified;
            }
            set {
                this.automaticPortSetManagementFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=18)]
        public string PortSet {
            get {
                return this.portSetField;
            }
            set {
                this.portSetField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=19)]
		public System.Nullable<System.Boolean> RawDeviceMapping {
            get {
                return this.rawDeviceMappingField;
            }
            set {
                this.rawDeviceMappingField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=20)]
        public string Datastore {
            get {
                return this.datastoreField;
            }
            set {
                this.datastoreField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=21)]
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
