namespace SMCoreContracts
{
    using System.Xml.Serialization;

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("svcutil", "3.0.4506.2152")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute()]
    public partial class StorageExpandInfo
    {

        private bool sharedField;

        private bool sharedFieldSpecified;

        private ulong currentSizeField;

        private StorageVolumeOptions storageVolumeInfoField;

        private HostVolumeParams hostVolumeInfoField;

        private FileSystemParams fileSystemInfoField;

        private LunInformation lunInfoField;

        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order = 0)]
        public bool Shared
        {
            get
            {
                return this.sharedField;
            }
            set
            {
                this.sharedField = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool SharedSpecified
        {
            get
            {
                return this.sharedFieldSpecified;
            }
            set
            {
                this.sharedFieldSpecified = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order = 1)]
        public ulong CurrentSize
        {
            get
            {
                return this.currentSizeField;
            }
            set
            {
                this.currentSizeField = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order = 2)]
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
        [System.Xml.Serialization.XmlElementAttribute(Order = 3)]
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
        [System.Xml.Serialization.XmlElementAttribute(Order = 4)]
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
        [System.Xml.Serialization.XmlElementAttribute(Order = 5)]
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
    }
}
