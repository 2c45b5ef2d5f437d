using System.ServiceModel;

namespace SMCoreContracts
{
    [System.Diagnostics.DebuggerStepThrough]
    [MessageContract(WrapperName = "SDDatasetBackupConnect", IsWrapped = true)]
    [System.CodeDom.Compiler.GeneratedCode("System.ServiceModel", "3.0.0.0")]
    public class SDDatasetBackupConnectRequest1
    {
        
        [MessageBodyMember(Order = 0)]
        [System.Xml.Serialization.XmlElementAttribute(IsNullable = true)]
        public string DatasetName;
        
        [MessageBodyMember(Order = 1)]
        public int BackupVersion;
        
        [MessageBodyMember(Order = 2)]
        public int BackupId;
        
        [MessageBodyMember(Order = 3)]
        [System.Xml.Serialization.XmlArrayAttribute(IsNullable = true)]
        [System.Xml.Serialization.XmlArrayItemAttribute()]
        public SnapshotLocator[] PrimarySnapshots;
        
        [MessageBodyMember(Order = 4)]
        [System.Xml.Serialization.XmlArrayAttribute(IsNullable = true)]
        [System.Xml.Serialization.XmlArrayItemAttribute()]
        public StorageResourceMapping1[] StorageResourceMappings;
        
        [MessageBodyMember(Order = 5)]
        [System.Xml.Serialization.XmlElementAttribute(IsNullable = true)]
        public string PrefixForVolumeCloneName;
        
        public SDDatasetBackupConnectRequest1()
        {
        }
        
        public SDDatasetBackupConnectRequest1(string DatasetName, int BackupVersion, int BackupId, SnapshotLocator[] PrimarySnapshots, StorageResourceMapping1[] StorageResourceMappings, string PrefixForVolumeCloneName)
        {
            this.DatasetName = DatasetName;
            this.BackupVersion = BackupVersion;
            this.BackupId = BackupId;
            this.PrimarySnapshots = PrimarySnapshots;
            this.StorageResourceMappings = StorageResourceMappings;
            this.PrefixForVolumeCloneName = PrefixForVolumeCloneName;
        }
    }
    
    [MessageContract(WrapperName = "SDDatasetBackupConnectResponse", IsWrapped = true)]
    [System.Diagnostics.DebuggerStepThrough]
    [System.CodeDom.Compiler.GeneratedCode("System.ServiceModel", "3.0.0.0")]
    public class SDDatasetBackupConnectResponse1
    {
        
        [MessageBodyMember(Order = 0)]
        [System.Xml.Serialization.XmlElementAttribute(IsNullable = true)]
        public SDMessage Message;
        
        [MessageBodyMember(Order = 1)]
        [System.Xml.Serialization.XmlArrayAttribute(IsNullable = true)]
        [System.Xml.Serialization.XmlArrayItemAttribute()]
        public StorageResourceMapping1[] ConnectedStorageResources;
        
        public SDDatasetBackupConnectResponse1()
        {
        }
        
        public SDDatasetBackupConnectResponse1(SDMessage Message, StorageResourceMapping1[] ConnectedStorageResources)
        {
            this.Message = Message;
            this.ConnectedStorageResources = ConnectedStorageResources;
        }
    }
}
