namespace SMCoreContracts {
    using System.Xml.Serialization;

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("svcutil", "3.0.4506.2152")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Namespace="")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class ConnectedStorage {
        
        private LunInformation lunInformationField;
        
        private SDBaseDevice hostBaseDeviceField;
        
        private SDHostVolume hostVolumeField;
        
        private SDFileSystem hostFileSystemField;
        
        private SDDiskGroup diskGroupField;

        private SDMessage messageField;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=0)]
        [System.Runtime.Serialization.DataMemberAttribute(Order=0)]
        public LunInformation LunInformation {
            get {
                return this.lunInformationField;
            }
            set {
                this.lunInformationField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=1)]
        [System.Runtime.Serialization.DataMemberAttribute(Order=1)]
        public SDBaseDevice HostBaseDevice {
            get {
                return this.hostBaseDeviceField;
            }
            set {
                this.hostBaseDeviceField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=2)]
        [System.Runtime.Serialization.DataMemberAttribute(Order=2)]
        public SDHostVolume HostVolume {
            get {
                return this.hostVolumeField;
            }
            set {
                this.hostVolumeField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=3)]
        [System.Runtime.Serialization.DataMemberAttribute(Order=3)]
        public SDFileSystem HostFileSystem {
            get {
                return this.hostFileSystemField;
            }
            set {
                this.hostFileSystemField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=4)]
        [System.Runtime.Serialization.DataMemberAttribute(Order=4)]
        public SDDiskGroup DiskGroup {
            get {
                return this.diskGroupField;
            }
            set {
                this.diskGroupField = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=5)]
        [System.Runtime.Serialization.DataMemberAttribute(Order=5)]
        public SDMessage message {
            get {
                return this.messageField;
            }
            set {
                this.messageField = value;
            }
        }
    }
}
