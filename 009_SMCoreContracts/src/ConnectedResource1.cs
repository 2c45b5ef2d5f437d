using System;
using System.Xml.Serialization;

namespace SMCoreContracts
{

    [System.CodeDom.Compiler.GeneratedCodeAttribute("svcutil", "3.0.4506.2152")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute()]
    public class ConnectedResource1
    {

        private StorageResourceMapping1 storageResourceMappingField;

        private SourceLunConnectInfo[] sourceLunConnectInfoField;

        private StorageSystemShare storageSystemShareField;

        [System.Xml.Serialization.XmlElementAttribute(Order = 0)]
        public StorageResourceMapping1 StorageResourceMapping
        {
            get
            {
                return this.storageResourceMappingField;
            }
            set
            {
                this.storageResourceMappingField = value;
            }
        }

        [System.Xml.Serialization.XmlArrayAttribute(IsNullable = true, Order = 1)]
        [System.Xml.Serialization.XmlArrayItemAttribute()]
        public SourceLunConnectInfo[] SourceLunConnectInfo
        {
            get
            {
                return this.sourceLunConnectInfoField;
            }
            set
            {
                this.sourceLunConnectInfoField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(Order = 2)]
        public StorageSystemShare StorageSystemShare
        {
            get
            {
                return this.storageSystemShareField;
            }
            set
            {
                this.storageSystemShareField = value;
            }
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("svcutil", "3.0.4506.2152")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute()]
    public class StorageResourceMapping1
    {

        private SDStorageResource originalStorageResourceField;

        private SDStorageResource newStorageResourceField;

        private string destinationDiskGroupField;

        private string destinationHostVolumeField;

        private bool sharedField;

        private bool sharedFieldSpecified;

        private string clusterGroupNameField;

        [System.Xml.Serialization.XmlElementAttribute(IsNullable = true, Order = 0)]
        public SDStorageResource OriginalStorageResource
        {
            get
            {
                return this.originalStorageResourceField;
            }
            set
            {
                this.originalStorageResourceField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(IsNullable = true, Order = 1)]
        public SDStorageResource NewStorageResource
        {
            get
            {
                return this.newStorageResourceField;
            }
            set
            {
                this.newStorageResourceField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(IsNullable = true, Order = 2)]
        public string DestinationDiskGroup
        {
            get
            {
                return this.destinationDiskGroupField;
            }
            set
            {
                this.destinationDiskGroupField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(IsNullable = true, Order = 3)]
        public string DestinationHostVolume
        {
            get
            {
                return this.destinationHostVolumeField;
            }
            set
            {
                this.destinationHostVolumeField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(Order = 4)]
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

        [System.Xml.Serialization.XmlElementAttribute(IsNullable = true, Order = 5)]
        public string ClusterGroupName
        {
            get
            {
                return this.clusterGroupNameField;
            }
            set
            {
                this.clusterGroupNameField = value;
            }
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("svcutil", "3.0.4506.2152")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute()]
    public class SourceLunConnectInfo
    {

        private string storageSystemNameField;

        private string lunNameField;

        private CloneInfo cloneInfoField;

        [System.Xml.Serialization.XmlElementAttribute(IsNullable = true, Order = 0)]
        public string StorageSystemName
        {
            get
            {
                return this.storageSystemNameField;
            }
            set
            {
                this.storageSystemNameField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(Order = 1)]
        public string LunName
        {
            get
            {
                return this.lunNameField;
            }
            set
            {
                this.lunNameField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(Order = 2)]
        public CloneInfo CloneInfo
        {
            get
            {
                return this.cloneInfoField;
            }
            set
            {
                this.cloneInfoField = value;
            }
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("svcutil", "3.0.4506.2152")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute()]
    public class CloneInfo
    {

        private ClonedStorageVolume clonedVolumeField;

        private string clonedLunField;

        [System.Xml.Serialization.XmlElementAttribute(Order = 0)]
        public ClonedStorageVolume ClonedVolume
        {
            get
            {
                return this.clonedVolumeField;
            }
            set
            {
                this.clonedVolumeField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(Order = 1)]
        public string ClonedLun
        {
            get
            {
                return this.clonedLunField;
            }
            set
            {
                this.clonedLunField = value;
            }
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("svcutil", "3.0.4506.2152")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute()]
    public class ClonedStorageVolume
    {

        private string storageSystemNameField;

        private string volumeNameField;

        private ClonedStorageVolumeVolumeType volumeTypeField;

        private bool resusedField;

        [System.Xml.Serialization.XmlElementAttribute(Order = 0)]
        public string StorageSystemName
        {
            get
            {
                return this.storageSystemNameField;
            }
            set
            {
                this.storageSystemNameField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(Order = 1)]
        public string VolumeName
        {
            get
            {
                return this.volumeNameField;
            }
            set
            {
                this.volumeNameField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(Order = 2)]
        public ClonedStorageVolumeVolumeType VolumeType
        {
            get
            {
                return this.volumeTypeField;
            }
            set
            {
                this.volumeTypeField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(Order = 3)]
        public bool Resused
        {
            get
            {
                return this.resusedField;
            }
            set
            {
                this.resusedField = value;
            }
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("svcutil", "3.0.4506.2152")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute()]
    public class StorageSystemShare
    {

        private string pathField;

        private string shareNameField;

        private StorageSystemShareShareType shareTypeField;

        [System.Xml.Serialization.XmlElementAttribute(Order = 0)]
        public string Path
        {
            get
            {
                return this.pathField;
            }
            set
            {
                this.pathField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(Order = 1)]
        public string ShareName
        {
            get
            {
                return this.shareNameField;
            }
            set
            {
                this.shareNameField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(Order = 2)]
        public StorageSystemShareShareType ShareType
        {
            get
            {
                return this.shareTypeField;
            }
            set
            {
                this.shareTypeField = value;
            }
        }
    }
}
