using System;
using System.Xml.Serialization;

namespace SMCoreContracts
{
    [Serializable]
    [System.CodeDom.Compiler.GeneratedCode("svcutil", "3.0.4506.2152")]
    [System.Diagnostics.DebuggerStepThrough]
    [XmlType]
    [System.ComponentModel.DesignerCategory("code")]
    public class StorageVolume
    {
        private string storageSystemNameField;
        private string storageVolumeNameField;

        public StorageVolume()
        {
        }

        [XmlElement(Order = 0)]
        public string StorageSystemName
        {
            get { return storageSystemNameField; }
            set { storageSystemNameField = value; }
        }

        [XmlElement(Order = 1)]
        public string StorageVolumeName
        {
            get { return storageVolumeNameField; }
            set { storageVolumeNameField = value; }
        }

        public override string ToString()
        {
            string volume = string.Empty;
            string controller = string.Empty;
            if (!string.IsNullOrEmpty(StorageVolumeName))
                volume = StorageVolumeName;
            if (!string.IsNullOrEmpty(StorageSystemName))
                controller = StorageSystemName;
            if (string.IsNullOrEmpty(controller) && string.IsNullOrEmpty(volume))
                return string.Empty;

            return string.Format("{0} : {1}", controller, volume);
        }

        public override bool Equals(object obj)
        {
            if (obj == null)
                return false;

            StorageVolume vol = obj as StorageVolume;
            if (vol == null)
                return false;

            if ((!string.IsNullOrEmpty(vol.StorageSystemName) &&
                    !string.IsNullOrEmpty(StorageSystemName) &&
                    string.Compare(vol.StorageSystemName, StorageSystemName, true) == 0) ||
                    (string.IsNullOrEmpty(vol.StorageSystemName) && string.IsNullOrEmpty(StorageSystemName)))
            {
                if ((!string.IsNullOrEmpty(vol.StorageVolumeName) && !string.IsNullOrEmpty(StorageVolumeName) &&
                            string.Compare(vol.StorageVolumeName, StorageVolumeName) == 0) ||
                            (string.IsNullOrEmpty(vol.StorageVolumeName) && string.IsNullOrEmpty(StorageVolumeName)))
                    return true;
            }

            return false;
        }
    }
}
