using System;
using System.Xml.Serialization;

namespace SMCoreContracts
{
    [System.CodeDom.Compiler.GeneratedCodeAttribute("svcutil", "3.0.4506.2152")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute()]
    public class SnapshotConnectParams1
    {

        private SnapshotLocator[] snapshotToConnectField;

        private string remoteHostNameField;

        private bool autoNameField;

        private bool autoNameFieldSpecified;

        private StorageResourceMapping1[] storageResourceMappingsField;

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

        private bool ignoreCloneLicenseField;

        private bool ignoreCloneLicenseFieldSpecified;

        private bool clusteredSharedVolume;

        private bool checkCloneDepth;

        private bool checkCloneDepthFieldSpecified;

        [System.Xml.Serialization.XmlArrayAttribute(Order = 0)]
        [System.Xml.Serialization.XmlArrayItemAttribute()]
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

        [System.Xml.Serialization.XmlElementAttribute(IsNullable = true, Order = 1)]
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

        [System.Xml.Serialization.XmlElementAttribute(Order = 2)]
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

        [System.Xml.Serialization.XmlIgnoreAttribute()]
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

        [System.Xml.Serialization.XmlArrayAttribute(Order = 3)]
        [System.Xml.Serialization.XmlArrayItemAttribute()]
        public StorageResourceMapping1[] StorageResourceMappings
        {
            get
            {
                return this.storageResourceMappingsField;
            }
            set
            {
                this.storageResourceMappingsField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(Order = 4)]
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

        [System.Xml.Serialization.XmlIgnoreAttribute()]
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

        [System.Xml.Serialization.XmlElementAttribute(Order = 5)]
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

        [System.Xml.Serialization.XmlArrayAttribute(Order = 6)]
        [System.Xml.Serialization.XmlArrayItemAttribute("Name")]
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

        [System.Xml.Serialization.XmlElementAttribute(Order = 7)]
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

        [System.Xml.Serialization.XmlIgnoreAttribute()]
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

        [System.Xml.Serialization.XmlElementAttribute(Order = 8)]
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

        [System.Xml.Serialization.XmlIgnoreAttribute()]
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

        [System.Xml.Serialization.XmlElementAttribute(Order = 9)]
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

        [System.Xml.Serialization.XmlElementAttribute(Order = 10)]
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

        [System.Xml.Serialization.XmlIgnoreAttribute()]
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

        [System.Xml.Serialization.XmlElementAttribute(Order = 11)]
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

        [System.Xml.Serialization.XmlIgnoreAttribute()]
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

        [System.Xml.Serialization.XmlElementAttribute(Order = 12)]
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

        [System.Xml.Serialization.XmlIgnoreAttribute()]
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

        [System.Xml.Serialization.XmlElementAttribute(Order = 13)]
        public bool IgnoreCloneLicense
        {
            get
            {
                return this.ignoreCloneLicenseField;
            }
            set
            {
                this.ignoreCloneLicenseField = value;
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool IgnoreCloneLicenseSpecified
        {
            get
            {
                return this.ignoreCloneLicenseFieldSpecified;
            }
            set
            {
                this.ignoreCloneLicenseFieldSpecified = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(Order = 14)]
        public bool ClusteredSharedVolume
        {
            get
            {
                return this.clusteredSharedVolume;
            }
            set
            {
                this.clusteredSharedVolume = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(Order = 15)]
        public bool CheckCloneDepth
        {
            get
            {
                return this.checkCloneDepth;
            }
            set
            {
                this.checkCloneDepth = value;
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool CheckCloneDepthSpecified
        {
            get
            {
                return this.checkCloneDepthFieldSpecified;
            }
            set
            {
                this.checkCloneDepthFieldSpecified = value;
            }
        }
    }
}
