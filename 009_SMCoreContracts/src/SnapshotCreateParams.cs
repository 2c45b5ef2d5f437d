namespace SMCoreContracts
{
    using System;
    using System.Diagnostics;
    using System.Xml.Serialization;

    /// <summary>
    /// Snapshot Create Parameters
    /// </summary>
    [Serializable()]
    [System.CodeDom.Compiler.GeneratedCode("svcutil", "3.0.4506.2152")]
    [DebuggerStepThrough()]
    [System.ComponentModel.DesignerCategory("code")]
    [XmlType(AnonymousType = true, Namespace = "http://Microsoft.Protection.StorageManager/SMCoreDataModels")]
    public class SnapshotCreateParams
    {
        #region Members

        private string snapshotNameField;

        private SDStorageResource[] storageResourcesField;

        private bool quieseAllLunsOnVolumeField;

        private bool quieseAllLunsOnVolumeFieldSpecified;

        private bool deleteAllOnOneFailureField;

        private bool deleteAllOnOneFailureFieldSpecified;

        private bool updateSnapmirrorField;

        private bool updateSnapmirrorFieldSpecified;

        private FileSystemType fileSystemTypeField;

        private bool fileSystemTypeFieldSpecified;

        private VolumeManagerType volumeManagerTypeField;

        private bool volumeManagerTypeFieldSpecified;

        private bool requireConsistencyGroupField;

        private bool requireConsistencyGroupFieldSpecified;

        private bool overWriteExistingSnapshotField;

        private bool overWriteExistingSnapshotFieldSpecified;

        #endregion

        #region Properties

        /// <summary>
        /// Snapshot Name
        /// </summary>
        [XmlElement(IsNullable = true, Order = 0)]
        public string SnapshotName
        {
            get
            {
                return this.snapshotNameField;
            }
            set
            {
                this.snapshotNameField = value;
            }
        }

        /// <summary>
        /// Storage Resources
        /// </summary>
        [XmlArray(IsNullable = true, Order = 1)]
        [XmlArrayItem(IsNullable = false)]
        public SDStorageResource[] StorageResources
        {
            get
            {
                return this.storageResourcesField;
            }
            set
            {
                this.storageResourcesField = value;
            }
        }

        /// <summary>
        /// Quiese io against LUNs
        /// </summary>
        [XmlElement(Order = 2)]
        public bool QuieseAllLunsOnVolume
        {
            get
            {
                return this.quieseAllLunsOnVolumeField;
            }
            set
            {
                this.quieseAllLunsOnVolumeField = value;
            }
        }

        [XmlIgnore]
        public bool QuieseAllLunsOnVolumeSpecified
        {
            get
            {
                return this.quieseAllLunsOnVolumeFieldSpecified;
            }
            set
            {
                this.quieseAllLunsOnVolumeFieldSpecified = value;
            }
        }

        /// <summary>
        /// Delete all on one snapshot failure
        /// </summary>
        [XmlElement(Order = 3)]
        public bool DeleteAllOnOneFailure
        {
            get
            {
                return this.deleteAllOnOneFailureField;
            }
            set
            {
                this.deleteAllOnOneFailureField = value;
            }
        }

        [XmlIgnore]
        public bool DeleteAllOnOneFailureSpecified
        {
            get
            {
                return this.deleteAllOnOneFailureFieldSpecified;
            }
            set
            {
                this.deleteAllOnOneFailureFieldSpecified = value;
            }
        }

        /// <summary>
        /// Update SnapMirror if part of one
        /// </summary>
        [XmlElement(Order = 4)]
        public bool UpdateSnapmirror
        {
            get
            {
                return this.updateSnapmirrorField;
            }
            set
            {
                this.updateSnapmirrorField = value;
            }
        }

        [XmlIgnore]
        public bool UpdateSnapmirrorSpecified
        {
            get
            {
                return this.updateSnapmirrorFieldSpecified;
            }
            set
            {
                this.updateSnapmirrorFieldSpecified = value;
            }
        }

        /// <summary>
        /// File System Type
        /// </summary>
        [XmlElement(Order = 5)]
        public FileSystemType FileSystemType
        {
            get
            {
                return this.fileSystemTypeField;
            }
            set
            {
                this.fileSystemTypeField = value;
            }
        }

        [XmlIgnore]
        public bool FileSystemTypeSpecified
        {
            get
            {
                return this.fileSystemTypeFieldSpecified;
            }
            set
            {
                this.fileSystemTypeFieldSpecified = value;
            }
        }

        /// <summary>
        /// The hint to hide what volume manager the caller has
        /// If VolumeManagerType is LVM2 or VMWare,
        /// they take time for VDS component to scan things,
        /// between 3-5secs
        /// SAN-SE can save this much time to pretend a snapshot failure in
        /// the case or specifying LVM2 or VMWare.
        /// </summary>
        [XmlElement(Order = 6)]
        public VolumeManagerType VolumeManagerType
        {
            get
            {
                return this.volumeManagerTypeField;
            }
            set
            {
                this.volumeManagerTypeField = value;
            }
        }

        [XmlIgnore]
        public bool VolumeManagerTypeSpecified
        {
            get
            {
                return this.volumeManagerTypeFieldSpecified;
            }
            set
            {
                this.volumeManagerTypeFieldSpecified = value;
            }
        }

        [XmlElement(Order = 7)]
        public bool RequireConsistencyGroup
        {
            get
            {
                return this.requireConsistencyGroupField;
            }
            set
            {
                this.requireConsistencyGroupField = value;
            }
        }

        [XmlIgnore]
        public bool RequireConsistencyGroupSpecified
        {
            get
            {
                return this.requireConsistencyGroupFieldSpecified;
            }
            set
            {
                this.requireConsistencyGroupFieldSpecified = value;
            }
        }

        [XmlElement(Order = 8)]
        public bool OverWriteExistingSnapshot
        {
            get
            {
                return this.overWriteExistingSnapshotField;
            }
            set
            {
                this.overWriteExistingSnapshotField = value;
            }
        }

        [XmlIgnore]
        public bool OverWriteExistingSnapshotSpecified
        {
            get
            {
                return this.overWriteExistingSnapshotFieldSpecified;
            }
            set
            {
                this.overWriteExistingSnapshotFieldSpecified = value;
            }
        }

        #endregion
    }
}
