namespace SMCoreContracts
{
    using System.Xml.Serialization;

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("svcutil", "3.0.4506.2152")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute()]
    public partial class StorageConnectInfo
    {

        private StorageVolumeOptions storageVolumeInfoField;

        private LunInformation lunInfoField;

        private HostVolumeParams hostVolumeInfoField;

        private FileSystemParams fileSystemInfoField;

        private System.Nullable<FileSystemType>[] supportedFileSystemTypesField;

        private VolumeType[] supportedHostVolumeTypesField;

        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order = 0)]
        public StorageVolumeOptions StorageVolumeInfo
        {
            get
            {
                return this.storageVolumeInfoField;
            }
            set
            {
                this.storageVolumeInfoField = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order = 1)]
        public LunInformation LunInfo
        {
            get
            {
                return this.lunInfoField;
            }
            set
            {
                this.lunInfoField = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order = 2)]
        public HostVolumeParams HostVolumeInfo
        {
            get
            {
                return this.hostVolumeInfoField;
            }
            set
            {
                this.hostVolumeInfoField = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order = 3)]
        public FileSystemParams FileSystemInfo
        {
            get
            {
                return this.fileSystemInfoField;
            }
            set
            {
                this.fileSystemInfoField = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlArrayAttribute(Order = 4)]
        [System.Xml.Serialization.XmlArrayItemAttribute()]
        public System.Nullable<FileSystemType>[] SupportedFileSystemTypes
        {
            get
            {
                return this.supportedFileSystemTypesField;
            }
            set
            {
                this.supportedFileSystemTypesField = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlArrayAttribute(Order = 5)]
        [System.Xml.Serialization.XmlArrayItemAttribute()]
        public VolumeType[] SupportedHostVolumeTypes
        {
            get
            {
                return this.supportedHostVolumeTypesField;
            }
            set
            {
                this.supportedHostVolumeTypesField = value;
            }
        }
    }
}
