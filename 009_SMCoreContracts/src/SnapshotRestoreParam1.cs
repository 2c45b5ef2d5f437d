using System;
#region Common Include files
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.Xml.Serialization;
#endregion Common Include files

namespace SMCoreContracts
{
    [Serializable]
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    [XmlType]
    [GeneratedCode("svcutil", "3.0.4506.2152")]
    public class SnapshotRestoreParam1 : System.ICloneable
    {
        private string[] vssAutoRecoveryCloneDirectoryList;

        private SnapshotLocator[] snapshotsField;

        private SDStorageResource[] storageResourcesField;

        private VolumeBasedRestore1 volumeBasedRestoreField;

        private FileLevelRestore fileLevelRestoreField;

        private bool fileLevelRestoreFieldSpecified;

        private bool allowSharedResourceRestoreField;

        private bool allowSharedResourceRestoreFieldSpecified;

        private bool useRollbackField;

        private bool useRollbackFieldSpecified;

        private bool forceRestoreField;

        private bool forceRestoreFieldSpecified;

        private bool? byPassConsistencyCheckField;

        [XmlArray(IsNullable = true, Order = 8)]
        public string[] VSSAutoRecoveryCloneDirectoryList
        {
            get
            {
                return this.vssAutoRecoveryCloneDirectoryList;
            }
            set
            {
                this.vssAutoRecoveryCloneDirectoryList = value;
            }
        }

        public object Clone()
        {
            return this.MemberwiseClone();
        }

        [XmlArray(IsNullable = true, Order = 0)]
        [XmlArrayItem]
        public SnapshotLocator[] Snapshots
        {
            get
            {
                return this.snapshotsField;
            }
            set
            {
                this.snapshotsField = value;
            }
        }

        [XmlArray(IsNullable = true, Order = 1)]
        [XmlArrayItem]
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

        [XmlElement(Order = 2)]
        public VolumeBasedRestore1 VolumeBasedRestore
        {
            get
            {
                return this.volumeBasedRestoreField;
            }
            set
            {
                this.volumeBasedRestoreField = value;
            }
        }

        [XmlElement(Order = 3)]
        public FileLevelRestore FileLevelRestore
        {
            get
            {
                return this.fileLevelRestoreField;
            }
            set
            {
                this.fileLevelRestoreField = value;
            }
        }

        [XmlIgnore]
        public bool FileLevelRestoreSpecified
        {
            get
            {
                return this.fileLevelRestoreFieldSpecified;
            }
            set
            {
                this.fileLevelRestoreFieldSpecified = value;
            }
        }

        [XmlElement(Order = 4)]
        public bool AllowSharedResourceRestore
        {
            get
            {
                return this.allowSharedResourceRestoreField;
            }
            set
            {
                this.allowSharedResourceRestoreField = value;
            }
        }

        [XmlIgnore]
        public bool AllowSharedResourceRestoreSpecified
        {
            get
            {
                return this.allowSharedResourceRestoreFieldSpecified;
            }
            set
            {
                this.allowSharedResourceRestoreFieldSpecified = value;
            }
        }

        [XmlElement(Order = 5)]
        public bool UseRollback
        {
            get
            {
                return this.useRollbackField;
            }
            set
            {
                this.useRollbackField = value;
            }
        }

        [XmlIgnore]
        public bool UseRollbackSpecified
        {
            get
            {
                return this.useRollbackFieldSpecified;
            }
            set
            {
                this.useRollbackFieldSpecified = value;
            }
        }

        [XmlElement(Order = 6)]
        public bool ForceRestore
        {
            get
            {
                return this.forceRestoreField;
            }
            set
            {
                this.forceRestoreField = value;
            }
        }

        [XmlIgnore]
        public bool ForceRestoreSpecified
        {
            get
            {
                return this.forceRestoreFieldSpecified;
            }
            set
            {
                this.forceRestoreFieldSpecified = value;
            }
        }

        [XmlElement(Order = 7)]
        public bool? ByPassConsistencyCheck
        {
            get
            {
                return this.byPassConsistencyCheckField;
            }
            set
            {
                this.byPassConsistencyCheckField = value;
            }
        }
    }
}
