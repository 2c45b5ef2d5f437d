using System;
#region Common Include files
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.Xml.Serialization;
#endregion Common Include files

namespace SMCoreContracts
{
    [GeneratedCode("svcutil", "3.0.4506.2152")]
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    [Serializable]
    [XmlType]
    public class SnapMirrorRelationshipStatus
    {
        private string relationshipType;

        private string policyName;

        private SnapMirrorRelationship snapMirrorRelationshipField;

        private SnapMirrorState snapMirrorStateField;

        private SnapMirrorStatus snapMirrorStatusField;

        private int lagField;

        private bool lagFieldSpecified;

        private string baseSnapshotNameField;

        private SDMessage messageField;

        public bool IsValid()
        {
            if ((this.SnapMirrorRelationship == null) || 
                (this.SnapMirrorRelationship.SourceStorageLocation == null) ||
                (String.IsNullOrEmpty(this.SnapMirrorRelationship.SourceStorageLocation.StorageSystemName)) ||
                (String.IsNullOrEmpty(this.SnapMirrorRelationship.SourceStorageLocation.StorageVolumeName)) ||
                (this.SnapMirrorRelationship.DestinationStorageLocation == null) ||
                (String.IsNullOrEmpty(this.SnapMirrorRelationship.DestinationStorageLocation.StorageSystemName)) ||
                (String.IsNullOrEmpty(this.SnapMirrorRelationship.DestinationStorageLocation.StorageVolumeName)))
            {
                return false;
            }

            return true;
        }

        [XmlElement(IsNullable = true, Order = 6)]
        public string SnapMirrorRelationshipType
        {
            get
            {
                return this.relationshipType;
            }
            set
            {
                this.relationshipType = value;
            }
        }

        [XmlElement(IsNullable = true, Order = 7)]
        public string SnapMirrorPolicyName
        {
            get
            {
                return this.policyName;
            }
            set
            {
                this.policyName = value;
            }
        }

        [XmlElement(IsNullable = true, Order = 0)]
        public SnapMirrorRelationship SnapMirrorRelationship
        {
            get
            {
                return this.snapMirrorRelationshipField;
            }
            set
            {
                this.snapMirrorRelationshipField = value;
            }
        }

        [XmlElement(Order = 1)]
        public SnapMirrorState SnapMirrorState
        {
            get
            {
                return this.snapMirrorStateField;
            }
            set
            {
                this.snapMirrorStateField = value;
            }
        }

        [XmlElement(Order = 2)]
        public SnapMirrorStatus SnapMirrorStatus
        {
            get
            {
                return this.snapMirrorStatusField;
            }
            set
            {
                this.snapMirrorStatusField = value;
            }
        }
        
        [XmlElement(Order=3)]
        public int Lag
        {
            get
            {
                return this.lagField;
            }
            set
            {
                this.lagField = value;
            }
        }
        
        [XmlIgnore()]
        public bool LagSpecified
        {
            get
            {
                return this.lagFieldSpecified;
            }
            set
            {
                this.lagFieldSpecified = value;
            }
        }
 
        [XmlElement(IsNullable=true, Order=4)]
        public string BaseSnapshotName
        {
            get
            {
                return this.baseSnapshotNameField;
            }
            set
            {
                this.baseSnapshotNameField = value;
            }
        }

        [XmlElement(IsNullable = true, Order = 5)]
        public SDMessage Message
        {
            get
            {
                return this.messageField;
            }
            set
            {
                this.messageField = value;
            }
        }
    }
}
