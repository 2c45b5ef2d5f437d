namespace SMCoreContracts
{
    using System.Xml.Serialization;

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("svcutil", "3.0.4506.2152")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute()]
    public partial class StorageCreationInfo
    {

        private VolumeType[] supportedHostVolumeTypesField;

        private System.Nullable<FileSystemType>[] supportedFileSystemTypesField;

        private HostInitiatorPorts[] initiatorInfoField;

        private StorageVolumeOptions storageVolumeInfoField;

        private LunInformation lunInfoField;

        private StorageSystemShare1 storageShareInfoField;

        private System.Nullable<ulong> maximumLunSizeField;

        private bool maximumLunSizeFieldSpecified;

        private System.Nullable<ulong> minimumLunSizeField;

        private bool minimumLunSizeFieldSpecified;

        /// <remarks/>
        [System.Xml.Serialization.XmlArrayAttribute(Order = 0)]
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

        /// <remarks/>
        [System.Xml.Serialization.XmlArrayAttribute(Order = 1)]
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
        [System.Xml.Serialization.XmlArrayAttribute(Order = 2)]
        [System.Xml.Serialization.XmlArrayItemAttribute()]
        public HostInitiatorPorts[] InitiatorInfo
        {
            get
            {
                return this.initiatorInfoField;
            }
            set
            {
                this.initiatorInfoField = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order = 3)]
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
        [System.Xml.Serialization.XmlElementAttribute(Order = 4)]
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
        [System.Xml.Serialization.XmlElementAttribute(Order = 5)]
        public StorageSystemShare1 StorageShareInfo
        {
            get
            {
                return this.storageShareInfoField;
            }
            set
            {
                this.storageShareInfoField = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable = true, Order = 6)]
        public System.Nullable<ulong> MaximumLunSize
        {
            get
            {
                return this.maximumLunSizeField;
            }
            set
            {
                this.maximumLunSizeField = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool MaximumLunSizeSpecified
        {
            get
            {
                return this.maximumLunSizeFieldSpecified;
            }
            set
            {
                this.maximumLunSizeFieldSpecified = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable = true, Order = 7)]
        public System.Nullable<ulong> MinimumLunSize
        {
            get
            {
                return this.minimumLunSizeField;
            }
            set
            {
                this.minimumLunSizeField = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool MinimumLunSizeSpecified
        {
            get
            {
                return this.minimumLunSizeFieldSpecified;
            }
            set
            {
                this.minimumLunSizeFieldSpecified = value;
            }
        }
    }
}
