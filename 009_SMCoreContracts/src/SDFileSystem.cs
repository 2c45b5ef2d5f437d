namespace SMCoreContracts {
    using System.Xml.Serialization;

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("svcutil", "3.0.4506.2152")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute()]
    public class SDFileSystem {
        
        private string nameField;
        
        private string fileSystemIdentifierField;
        
        private FileSystemType fileSystemTypeField;
        
        private bool mountedFromSnapshotField;
        
        private ulong totalSizeField;
        
        private ulong usedSpaceField;
        
        private int blockSizeField;
        
        private bool clusteredField;
        
        private bool expandableField;
        
        private bool ownerNodeField;
        
        private string mountOptionsField;
        
        private string[] mountPathsField;
        
        private SDStorageResource[] parentsField;
        
        private SDMessage messageField;
        
        private SDClusterResourceAttributes clusterAttributesField;

        private bool bootFileSystemField;

        private bool bootFileSystemFieldSpecified;

        private bool bIsPathOnCSVField;
        
        private bool bIsPathOnCSVFieldSpecified;
        
        private string cSVReparsePointPathField;

        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=0)]
        public string Name {
            get {
                return this.nameField;
            }
            set {
                this.nameField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=1)]
        public string FileSystemIdentifier {
            get {
                return this.fileSystemIdentifierField;
            }
            set {
                this.fileSystemIdentifierField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=2)]
        public FileSystemType FileSystemType {
            get {
                return this.fileSystemTypeField;
            }
            set {
                this.fileSystemTypeField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=3)]
        public bool MountedFromSnapshot {
            get {
                return this.mountedFromSnapshotField;
            }
            set {
                this.mountedFromSnapshotField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=4)]
        public ulong TotalSize {
            get {
                return this.totalSizeField;
            }
            set {
                this.totalSizeField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=5)]
        public ulong UsedSpace {
            get {
                return this.usedSpaceField;
            }
            set {
                this.usedSpaceField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=6)]
        public int BlockSize {
            get {
                return this.blockSizeField;
            }
            set {
                this.blockSizeField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=7)]
        public bool Clustered {
            get {
                return this.clusteredField;
            }
            set {
                this.clusteredField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=8)]
        public bool Expandable {
            get {
                return this.expandableField;
            }
            set {
                this.expandableField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=9)]
        public bool OwnerNode {
            get {
                return this.ownerNodeField;
            }
            set {
                this.ownerNodeField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=10)]
        public string MountOptions {
            get {
                return this.mountOptionsField;
            }
            set {
                this.mountOptionsField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlArrayAttribute(Order=11)]
        [System.Xml.Serialization.XmlArrayItemAttribute("Name")]
        public string[] MountPaths {
            get {
                return this.mountPathsField;
            }
            set {
                this.mountPathsField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlArrayAttribute(Order=12)]
        public SDStorageResource[] parents {
            get {
                return this.parentsField;
            }
            set {
                this.parentsField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=13)]
        public SDMessage Message {
            get {
                return this.messageField;
            }
            set {
                this.messageField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=14)]
        public SDClusterResourceAttributes ClusterAttributes {
            get {
                return this.clusterAttributesField;
            }
            set {
                this.clusterAttributesField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=15)]
        public bool BootFileSystem {
            get {
                return this.bootFileSystemField;
            }
            set {
                this.bootFileSystemField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool BootFileSystemSpecified {
            get {
                return this.bootFileSystemFieldSpecified;
            }
            set {
                this.bootFileSystemFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=16)]
        public bool bIsPathOnCSV {
            get {
                return this.bIsPathOnCSVField;
            }
            set {
                this.bIsPathOnCSVField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool bIsPathOnCSVSpecified {
            get {
                return this.bIsPathOnCSVFieldSpecified;
            }
            set {
                this.bIsPathOnCSVFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=17)]
        public string CSVReparsePointPath {
            get {
                return this.cSVReparsePointPathField;
            }
            set {
                this.cSVReparsePointPathField = value;
            }
        }

        public SDFileSystem()
        { 
        }

        public SDFileSystem(SDFileSystem sdfs)
        {
            if (sdfs != null)
            {
                this.Name = sdfs.Name;
                this.FileSystemIdentifier = sdfs.FileSystemIdentifier;
                this.FileSystemType = sdfs.FileSystemType;
                this.MountedFromSnapshot = sdfs.MountedFromSnapshot;
                this.TotalSize = sdfs.TotalSize;
                this.UsedSpace = sdfs.UsedSpace;
                this.BlockSize = sdfs.BlockSize;
                this.Clustered = sdfs.Clustered;
                this.Expandable = sdfs.Expandable;
                this.OwnerNode = sdfs.OwnerNode;
                this.MountOptions = sdfs.MountOptions;
                this.MountPaths = sdfs.MountPaths;
                this.parents = sdfs.parents;
                this.Message = sdfs.Message;
                this.ClusterAttributes = sdfs.ClusterAttributes;
                this.BootFileSystem = sdfs.BootFileSystem;
                this.BootFileSystemSpecified = sdfs.BootFileSystemSpecified;
                this.bIsPathOnCSV = sdfs.bIsPathOnCSV;
                this.bIsPathOnCSVSpecified = sdfs.bIsPathOnCSVSpecified;
                this.CSVReparsePointPath = sdfs.CSVReparsePointPath;

            }
        }
    }
}
