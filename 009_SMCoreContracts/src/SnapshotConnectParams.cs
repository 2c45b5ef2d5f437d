namespace SMCoreContracts
{
    using System;
    using System.Diagnostics;
    using System.Xml.Serialization;

    /// <summary>
    /// This class is used to connect some snapshot instances
    /// to a remote destination.
    /// The set of SnapshotToConnect instances must be from
    /// the same snapshot set (same snapset list file on the
    /// protected computer). If they are not, the operation
    /// will fail.
    /// </summary>
    [Serializable()]
    [System.CodeDom.Compiler.GeneratedCode("svcutil", "3.0.4506.2152")]
    [System.ComponentModel.DesignerCategory("code")]
    [DebuggerStepThrough()]
    [XmlType(AnonymousType = true, Namespace = "http://Microsoft.Protection.StorageManager/SMCoreDataModels")]
    public class SnapshotConnectParams
    {
        #region Members

        private SnapshotLocator[] snapshotToConnectField;

        private string remoteHostNameField;

        private bool autoNameField;

        private bool autoNameFieldSpecified;

        private SDStorageResource originalStorageResourceField;

        private SDStorageResource newStorageResourceField;

        private bool snapMirrorDestinationField;

        private bool snapMirrorDestinationFieldSpecified;

        private bool sharedField;

        private bool sharedFieldSpecified;

        private string[] iGroupNamesField;

        private bool persistField;

        private bool persistFieldSpecified;

        private CloneLevel cloneLevelField;

        private bool cloneLevelFieldSpecified;

        private string prefixForVolumeCloneNameField;

        private SplitType splitField;

        private bool splitFieldSpecified;

        private bool reserveField;

        private bool reserveFieldSpecified;

        private bool autoExpandField;

        private bool autoExpandFieldSpecified;

        #endregion

        #region Properties

        [XmlArray(Order = 0)]
        [XmlArrayItem("SnapshotLocator", IsNullable = false)]
        public SnapshotLocator[] SnapshotToConnect
        {
            get
            {
                return this.snapshotToConnectField;
            }
            set
            {
                this.snapshotToConnectField = value;
            }
        }

        /// <summary>
        /// RemoteHostName is an optional element,
        /// When specified, iGroup will be created on remote host
        /// When absent stoage resources are geared toward local host.
        /// When specified, protocol-specific initiator identifiers
        /// will be passed to the storage system.
        /// </summary>
        [XmlElement(IsNullable = true, Order = 1)]
        public string RemoteHostName
        {
            get
            {
                return this.remoteHostNameField;
            }
            set
            {
                this.remoteHostNameField = value;
            }
        }

        /// <summary>
        /// This flag tells Storage Manager SE to automatically clone
        /// all resources specified in snapshotToConnect, and exports
        /// cloned resources to remote host.
        /// The performance impact and the disk space overhead are
        /// on the connecting computer rather than the protected computer.
        /// The original snapshot will not be modified.
        /// </summary>
        [XmlElement(Order = 2)]
        public bool AutoName
        {
            get
            {
                return this.autoNameField;
            }
            set
            {
                this.autoNameField = value;
            }
        }

        [XmlIgnore]
        public bool AutoNameSpecified
        {
            get
            {
                return this.autoNameFieldSpecified;
            }
            set
            {
                this.autoNameFieldSpecified = value;
            }
        }

        /// <summary>
        /// In the absence of autoName attribute vking from VADS this
        /// specifies the storage volume that should be connected.
        /// </summary>
        [XmlElement(Order = 3)]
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

        /// <summary>
        /// In the absence of autoName attribute vking from VADS this
        /// specifies the storage volume that should be connected.
        /// </summary>
        [XmlElement(Order = 4)]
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

        [XmlElement(Order = 5)]
        public bool SnapMirrorDestination
        {
            get
            {
                return this.snapMirrorDestinationField;
            }
            set
            {
                this.snapMirrorDestinationField = value;
            }
        }

        [XmlIgnore]
        public bool SnapMirrorDestinationSpecified
        {
            get
            {
                return this.snapMirrorDestinationFieldSpecified;
            }
            set
            {
                this.snapMirrorDestinationFieldSpecified = value;
            }
        }

        /// <summary>
        /// This flag tells Storage Manager SE to create new
        /// resource with Shared flag set to true.
        /// </summary>
        [XmlElement(Order = 6)]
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

        [XmlIgnore]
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

        /// <summary>
        /// Initiator group which points to the initiator identifiers
        /// on remote host to which storage resource will be exported.
        /// This parameter is used only for snapshots of non-clustered
        /// resources.
        /// </summary>
        [XmlArray(Order = 7)]
        [XmlArrayItem("Name", IsNullable = false)]
        public string[] iGroupNames
        {
            get
            {
                return this.iGroupNamesField;
            }
            set
            {
                this.iGroupNamesField = value;
            }
        }

        [XmlElement(Order = 8)]
        public bool Persist
        {
            get
            {
                return this.persistField;
            }
            set
            {
                this.persistField = value;
            }
        }

        [XmlIgnore]
        public bool PersistSpecified
        {
            get
            {
                return this.persistFieldSpecified;
            }
            set
            {
                this.persistFieldSpecified = value;
            }
        }

        [XmlElement(Order = 9)]
        public CloneLevel CloneLevel
        {
            get
            {
                return this.cloneLevelField;
            }
            set
            {
                this.cloneLevelField = value;
            }
        }

        [XmlIgnore]
        public bool CloneLevelSpecified
        {
            get
            {
                return this.cloneLevelFieldSpecified;
            }
            set
            {
                this.cloneLevelFieldSpecified = value;
            }
        }

        [XmlElement(Order = 10)]
        public string PrefixForVolumeCloneName
        {
            get
            {
                return this.prefixForVolumeCloneNameField;
            }
            set
            {
                this.prefixForVolumeCloneNameField = value;
            }
        }

        [XmlElement(Order = 11)]
        public SplitType Split
        {
            get
            {
                return this.splitField;
            }
            set
            {
                this.splitField = value;
            }
        }

        [XmlIgnore]
        public bool SplitSpecified
        {
            get
            {
                return this.splitFieldSpecified;
            }
            set
            {
                this.splitFieldSpecified = value;
            }
        }

        [XmlElement(Order = 12)]
        public bool Reserve
        {
            get
            {
                return this.reserveField;
            }
            set
            {
                this.reserveField = value;
            }
        }

        [XmlIgnore]
        public bool ReserveSpecified
        {
            get
            {
                return this.reserveFieldSpecified;
            }
            set
            {
                this.reserveFieldSpecified = value;
            }
        }

        [XmlElement(Order = 13)]
        public bool AutoExpand
        {
            get
            {
                return this.autoExpandField;
            }
            set
            {
                this.autoExpandField = value;
            }
        }

        [XmlIgnore]
        public bool AutoExpandSpecified
        {
            get
            {
                return this.autoExpandFieldSpecified;
            }
            set
            {
                this.autoExpandFieldSpecified = value;
            }
        }

        #endregion
    }
}
