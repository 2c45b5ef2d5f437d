using System;
using System.Runtime.Serialization;
using System.Text;

namespace SMCoreContracts
{
    [Serializable]
    [System.ComponentModel.DesignerCategory("code")]
    [System.Diagnostics.DebuggerStepThrough]
    [DataContract(Namespace = "")]
    [System.CodeDom.Compiler.GeneratedCode("svcutil", "3.0.4506.2152")]
    [System.Xml.Serialization.XmlInclude(typeof(SDSnapshot))]
    [KnownType(typeof(SDSnapshot))]
    [System.Xml.Serialization.XmlType(Namespace = "http://Microsoft.Protection.StorageManager/SMCoreDataModels")]
    public class SnapshotLocator
    {
        private string snapshotNameField;
        private SDStorageResource accessPointField;
        private string storageSystemNameField;
        private string storageVolumeNameField;
        private string versionUuidField;

        public SnapshotLocator()
        {
        }

        [DataMember(Order = 0)]
        public string SnapshotName
        {
            get { return snapshotNameField; }
            set { snapshotNameField = value; }
        }

        [DataMember(Order = 1)]
        public SDStorageResource AccessPoint
        {
            get { return accessPointField; }
            set { accessPointField = value; }
        }

        [DataMember(Order = 2)]
        public string StorageSystemName
        {
            get { return storageSystemNameField; }
            set { storageSystemNameField = value; }
        }

        [DataMember(Order = 3)]
        public string StorageVolumeName
        {
            get { return storageVolumeNameField; }
            set { storageVolumeNameField = value; }
        }

        [DataMember(Order = 4)]
        public string VersionUuid
        {
            get { return versionUuidField; }
            set { versionUuidField = value; }
        }

        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();
            if (!string.IsNullOrEmpty(SnapshotName)) sb.AppendFormat("SnapshotName: {0}, ", SnapshotName);
            if (!string.IsNullOrEmpty(StorageSystemName)) sb.AppendFormat("StorageSystemName: {0}, ", StorageSystemName);
            if (!string.IsNullOrEmpty(StorageVolumeName)) sb.AppendFormat("StorageVolumeName: {0}, ", StorageVolumeName);
            if (!string.IsNullOrEmpty(VersionUuid)) sb.AppendFormat("VersionUuid: {0}, ", VersionUuid);
            if (this.AccessPoint != null) sb.AppendFormat("AccessPoint: {0}", this.AccessPoint.ToString());

            return sb.ToString();
        }

        public override bool Equals(object obj)
        {
            SnapshotLocator sl = obj as SnapshotLocator;
            if (this == null || sl == null)
                return false;

            if (string.IsNullOrEmpty(this.SnapshotName) ||
                string.IsNullOrEmpty(sl.SnapshotName) ||
                this.AccessPoint == null ||
                sl.AccessPoint == null)
                return false;

            if (SDStorageResource.CompareResources(this.AccessPoint, sl.AccessPoint) &&
                this.SnapshotName.Equals(sl.SnapshotName))
            {
                if (!string.IsNullOrEmpty(this.StorageSystemName) &&
                    !string.IsNullOrEmpty(sl.StorageSystemName) &&
                    !string.IsNullOrEmpty(this.StorageVolumeName) &&
                    !string.IsNullOrEmpty(sl.StorageVolumeName))
                {
                    if (this.StorageSystemName.Equals(sl.StorageSystemName) &&
                        this.StorageVolumeName.Equals(sl.StorageVolumeName))
                        return true;
                }
                else if (string.IsNullOrEmpty(this.StorageSystemName) &&
                        string.IsNullOrEmpty(sl.StorageSystemName) &&
                        string.IsNullOrEmpty(this.StorageVolumeName) &&
                        string.IsNullOrEmpty(sl.StorageVolumeName))
                    return true;
            }

            return false;
        }
    }
}
