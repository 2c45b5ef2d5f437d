namespace SMCoreContracts
{
    using System;
    using System.Diagnostics;
    using System.Xml.Serialization;

    /// <summary>
    /// Snapshot Restore Parameters
    /// </summary>
    [Serializable()]
    [System.CodeDom.Compiler.GeneratedCode("svcutil", "3.0.4506.2152")]
    [DebuggerStepThrough()]
    [System.ComponentModel.DesignerCategory("code")]
    [XmlType(AnonymousType = true, Namespace = "http://Microsoft.Protection.StorageManager/SMCoreDataModels")]
    public class SnapshotRestoreParam
    {
        #region Members

        private SnapshotLocator[] snapshotsField;

        private SDStorageResource[] storageResourcesField;

        private VolumeBasedRestore volumeBasedRestoreField;

        private bool allowSharedResourceRestoreField;

        private bool allowSharedResourceRestoreFieldSpecified;

        private bool useRollbackField;

        private bool useRollbackFieldSpecified;

        private bool forceRestoreField;

        private bool forceRestoreFieldSpecified;

        #endregion

        #region Properties

        /// <summary>
        /// Set of Snapshot and their File System details to restore  [If not root, Filename/application needs to be specified]..
        /// </summary>
        [XmlArray(IsNullable = true, Order = 0)]
        [XmlArrayItem("SnapshotLocator", IsNullable = false)]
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

        /// <summary>
        /// Storage Resources that need to be restored.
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
        /// Specifies the parameters required to perform Volume based restore.
        /// Possible options include Volume Revert [Default on ONTAP 7.1.2 or higher, EMC Timefinder and Hitachi In system using Shadowimage]
        /// SnapRestore [ONTAP]
        /// </summary>
        [XmlElement(Order = 2)]
        public VolumeBasedRestore VolumeBasedRestore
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

        /// <summary>
        /// Values to specify if shared resource restore is allowed. True, if shared resources are to be restored. False, if no shared resource is to be restored.
        /// </summary>
        [XmlElement(Order = 3)]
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

        /// <summary>
        /// ONTAP 7.1.2. Optimization in case drive exchange was done.
        /// All disk id&apos;s going to available state during a revert to volume, will be rolled back to their original state.
        /// </summary>
        [XmlElement(Order = 4)]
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

        [XmlElement(Order = 5)]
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

        #endregion
    }
}
