using System;
using System.Xml.Serialization;

namespace SMCoreContracts
{
    [Serializable]
    [System.Diagnostics.DebuggerStepThrough]
    [System.ComponentModel.DesignerCategory("code")]
    [XmlType]
    [System.CodeDom.Compiler.GeneratedCode("svcutil", "3.0.4506.2152")]
    public class SnapMirrorRelationship
    {
        private StorageVolume sourceStorageLocationField;
        private StorageVolume destinationStorageLocationField;

        public SnapMirrorRelationship()
        {
        }

        [XmlElement(Order = 0)]
        public StorageVolume SourceStorageLocation
        {
            get { return sourceStorageLocationField; }
            set { sourceStorageLocationField = value; }
        }

        [XmlElement(Order = 1)]
        public StorageVolume DestinationStorageLocation
        {
            get { return destinationStorageLocationField; }
            set { destinationStorageLocationField = value; }
        }

        public override string ToString()
        {
            string source = string.Empty;
            string dest = string.Empty;
            if (this.SourceStorageLocation != null)
                source = this.SourceStorageLocation.ToString();
            if (this.DestinationStorageLocation != null)
                dest = this.DestinationStorageLocation.ToString();

            return string.Format("{0} ==> {1}", source, dest);
        }

        public override bool Equals(object obj)
        {
            if (obj == null)
                return false;

            SnapMirrorRelationship rel = obj as SnapMirrorRelationship;
            if (rel == null)
                return false;

            if (rel.SourceStorageLocation != null &&
                rel.DestinationStorageLocation != null &&
                rel.SourceStorageLocation.Equals(this.SourceStorageLocation) &&
                rel.DestinationStorageLocation.Equals(this.DestinationStorageLocation))
                return true;
            return false;
        }

    }
}
